/*
 * Makes the enemy leap to a random nearby land tile, hover there, drop onto it and destroy any
 * ground trap on it, pause, then arc back to where it started. OnStartWork chooses the landing
 * tile. Release, driven every frame, steps State through the jump (0), the fall (1) and the return
 * (2), and isStop inserts a timed pause between phases. EndWork clears the phase state so the next
 * cast begins again with the jump.
 */
using UnityEngine;

public class EnemySkill_JumpDash : EnemySkillBase
{
    private EnemySkill_JumpDashConfig Config;
    private Vector3 target;
    private Vector3 originPos;
    private float Timer;
    private int State;
    private bool isStop;
    private float StopTime;
    private EnemyController controller;
    public EnemySkill_JumpDash():base()
    {
        // Release runs every frame through the three phases until it ends the skill.
        skillStages = new SkillStage[]
        {
            new SkillStage(1, -1, null, new SkillClip(t => Release(), -1), null)
        };
        Config = TSingleton<SkillConfigManager>.Instance.GetConfig<EnemySkill_JumpDashConfig>();
    }

    public override void Start()
    {
        base.Start();
        controller = human.gameObject.GetComponent<EnemyController>();
    }

    protected override bool Condition()
    {
        return true;
    }

    public override void OnStartWork()
    {
        base.OnStartWork();
        Timer = 0;
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, human.transform.position, false, out Vector2Int pos);
        // Tries Range*Range*2+1 random cells, each offset by 0 to Range on both axes; with Range 3
        // that is 19 tries. Cells equal to the start, or marked as wall, water or sky, are
        // skipped. If no cell qualifies, the skill ends at once.
        for (int i = Config.Range * Config.Range * 2; i >= 0; i--)
        {
            Vector2Int p = pos + new Vector2Int(Random.Range(0, Config.Range + 1), Random.Range(0, Config.Range + 1));
            // GetValidIndex replaces p with a usable grid index before p is used to index the tile
            // array.
            TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.GetValidIndex, p, out p);
            Tile tile = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[p.x, p.y];
            if (p == pos || tile.IsWall || tile.IsWater || tile.IsSky)
                continue;
            else
            {
                target = tile.CraftPos;
                originPos = human.transform.position;
                return;
            }

        }
        EndWork();
    }

    private void Release()
    {
        Timer += Time.deltaTime;
        // Timer keeps counting during a pause and is zeroed when the pause ends, so the next phase
        // starts its progress at 0.
        if (isStop)
        {
            if (Timer < StopTime)
                return;
            else
            {
                isStop = false;
                Timer = 0;
            }
        }
        switch(State)
        {
            case 0:
                float t1 = Timer / Config.Duration;
                var p0 = originPos + Vector3.up * Config.Height;
                var p3 = target + Vector3.up * Config.Height;
                human.transform.position = LY.GameFunction.BezierLine(originPos, p3, p0, p0, t1);
                // Progress can overshoot 1 by up to one frame's time, so the position is snapped
                // to the exact end point before moving on. Phases 1 and 2 do the same.
                if (t1 >= 1)
                {
                    human.transform.position = p3;
                    State++;
                    Timer = 0;
                    isStop = true;
                    StopTime = Config.SkyStopTime;
                }
                break;
            case 1:
                float t2 = Timer / Config.FallTime;
                LY.GameFunction.smoothLerp(t2);
                var v = target + Vector3.up * (Config.Height);
                human.transform.position = Vector3.Lerp(v, target, t2);
                if (t2 >= 1)
                {
                    // Runs while the enemy stands on the landing tile, so the trap removed is the
                    // one under it.
                    DestroyTrap();
                    human.transform.position = target;
                    State++;
                    Timer = 0;
                    isStop = true;
                    StopTime = Config.GroundStopTime;
                }
                break;
            case 2:
                float t3 = Timer / Config.BackTime;
                var p4 = originPos + Vector3.up * Config.Height;
                var p5 = target + Vector3.up * Config.Height;
                human.transform.position = LY.GameFunction.BezierLine(target, originPos, p5, p4, t3);
                if(t3 >= 1)
                {
                    human.transform.position = originPos;
                    EndWork();
                }
                break;
        }
    }

    public override void EndWork(bool isInterrupt = false)
    {
        base.EndWork(isInterrupt);
        // Resetting here lets a jump that was interrupted part way start cleanly from phase 0 on
        // the next cast.
        Timer = 0;
        State = 0;
        isStop = false;
        StopTime = 0;
        controller.enabled = true;
    }

    private void DestroyTrap()
    {
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, human.transform.position, false, out Vector2Int pos);
        // Checked before TrapMap is indexed, so an off-grid cell is never read.
        if (!pos.IsValid())
            return;
        var trap = TSingleton<TrapManager>.Instance.TrapMap[pos.x,pos.y].GroundTrap;
        if (trap == null)
            return;
        trap.DestroyTrap();
    }
}
