/*
 * Silences one ground trap near the enemy. Condition lets the skill start only if a trap exists
 * within Range cells of the enemy's cell. Release runs every frame, collects all such traps,
 * silences a random one for SilenceTime and ends the skill.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySkill_Sand : EnemySkillBase
{
    private EnemySkill_SandConfig Config;
    private List<TrapBase> traps = new List<TrapBase>();

    public EnemySkill_Sand()
    {
        // Release runs every frame until it has silenced a trap and ended the skill.
        skillStages = new SkillStage[]
        {
            new SkillStage(1, -1, null, new SkillClip(t => Release(), -1), null)
        };
        Config = TSingleton<SkillConfigManager>.Instance.GetConfig<EnemySkill_SandConfig>();
    }

    protected override bool Condition()
    {
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, human.transform.position, false, out Vector2Int pos);
        // Range 2 scans a 5 by 5 square. VerifyGridIndex rejects off-grid cells before TrapMap is
        // read.
        for (int i = -Config.Range; i <= Config.Range; i++)
        {
            for(int j = -Config.Range; j<= Config.Range; j++)
            {
                Vector2Int p = pos + new Vector2Int(i, j);
                TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.VerifyGridIndex, p,out bool flag);
                if (flag)
                {
                    if (TSingleton<TrapManager>.Instance.TrapMap[p.x,p.y].GroundTrap != null)
                        return true;
                }
            }
        }
        return false;
    }

    private void Release()
    {
        // The list is rebuilt on every frame, so traps removed since Condition ran are not picked.
        // If none remain, the skill keeps running and scans again on the next frame.
        traps.Clear();
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, human.transform.position, false, out Vector2Int pos);
        for (int i = -Config.Range; i <= Config.Range; i++)
        {
            for (int j = -Config.Range; j <= Config.Range; j++)
            {
                Vector2Int p = pos + new Vector2Int(i, j);
                TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.VerifyGridIndex, p,out bool flag);
                if (flag)
                {
                    var t = TSingleton<TrapManager>.Instance.TrapMap[p.x, p.y].GroundTrap;
                    if (t != null)
                        traps.Add(t);
                }
            }
        }
        if(traps.Count>0)
        {
            int g = Random.Range(0, traps.Count);
            traps[g].Silence(Config.SilenceTime);
            EndWork();
        }
    }
}
