/*
 * A trap-eating skill. When a ground trap sits on the tile the enemy faces and is within reach,
 * the enemy halts, plays Eat, removes the trap and plays Jump. Prices of eaten traps accumulate in
 * getCoin and are paid to the player only when the controller ends the skill.
 */
using UnityEngine;

public class EnemySkill_EatTrap : EnemySkillBase
{
    private EnemySkill_EatTrapConfig Config;
    private Vector2Int lastPos;

    private float originFactor;

    private int getCoin;

    public EnemySkill_EatTrap()
    {
        skillStages = new SkillStage[]
        {
            new SkillStage
            (
                1,
                -1,
                new SkillClip(null,1.5f,"Eat",null),
                new SkillClip(null,0,null,new SkillEvent(0,Eat)),
                new SkillClip(null,1,"Jump",null)
            )
        };
        Config = SkillConfigManager.Instance.GetConfig<EnemySkill_EatTrapConfig>();
    }

    protected override bool Condition()
    {
        Vector2Int target;
        EventManager.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, human.transform.position, false, out target);
        // 获取目标对应的索引
        target += new Vector2Int(-Mathf.RoundToInt(human.transform.forward.z), Mathf.RoundToInt(human.transform.forward.x));
        // The tile is offset from the facing direction: forward (0,0,1) adds (-1, 0) and forward
        // (1,0,0) adds (0, 1). The result then passes through GetValidIndex.
        EventManager.Instance.DispatchUniqueEvent(TerrainEvent.GetValidIndex, target, out target);
        #region 是否需要更新技能目标
        var placeholder = lastPos;
        var dis = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[target.x, target.y].CraftPos - human.transform.position;
        float tileSize = GlobalInfos.Get<float>(TerrainAttribute.Size);
        // Squared distances are compared. For example, tile size 2 and EatDistance 1 allow squared
        // distances up to 4.
        if (dis.sqrMagnitude > Mathf.Pow(tileSize * Config.EatDistance, 2))
            return false;
        // lastPos changes only once a tile is in reach, and the same tile is refused twice in a
        // row. A tile therefore triggers again only after another in-reach tile has been seen.
        lastPos = target;
        if (target == placeholder)
            return false;
        #endregion

        if (TrapManager.Instance.TrapMap[target.x, target.y].GroundTrap)
            return true;

        return false;
    }

    public override void OnStartWork()
    {
        base.OnStartWork();
        // The previous speed is saved so that EndWork restores it instead of a fixed value.
        originFactor = human.SpeedFactor;
        human.SpeedFactor = 0;
    }

    public override void EndWork(bool isInterrupt)
    {
        base.EndWork(isInterrupt);
        human.SpeedFactor = originFactor;
    }

    public override void End()
    {
        base.End();
        LevelManager.Instance.Logic.IncreaseCoin(getCoin); // 给玩家发钱
        getCoin = 0;
    }

    private void Eat()
    {
        Vector2Int target;
        // The target is recomputed at the Eat event after the Eat clip, so it may differ from the
        // one Condition saw.
        EventManager.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, human.transform.position, false, out target);
        target += new Vector2Int(-Mathf.RoundToInt(human.transform.forward.z), Mathf.RoundToInt(human.transform.forward.x));
        EventManager.Instance.DispatchUniqueEvent(TerrainEvent.GetValidIndex, target, out target);

        if (TrapManager.Instance.TrapMap[target.x, target.y].GroundTrap)
        {
            TrapBase trap = TrapManager.Instance.TrapMap[target.x, target.y].GroundTrap;
            trap.DestroyTrap(false);

            getCoin += trap.Info.Price;

            EffectManager.Instance.Play(1011, TerrainManager.Instance.GridIndex2Position(target), null, null);
        }
    }
}
