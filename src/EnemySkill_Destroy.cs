/*
 * A stomp skill that fires when any trap stands on the square of tiles around the enemy. It halts
 * the enemy, then damages every trap in that square and every other enemy within Config.Range.
 * Condition and ReleaseSkill walk the same square, skipping the enemy's own tile.
 */
using UnityEngine;

public class EnemySkill_Destroy : EnemySkillBase
{
    private EnemySkill_DestroyConfig Config;

    public EnemySkill_Destroy()
    {
        skillStages = new SkillStage[]
        {
            new SkillStage
            (
                1,
                -1,
                null,
                new SkillClip(null,0.8f,"Attack",new SkillEvent(0.5f,ReleaseSkill)),
                null
            )
        };

        Config = SkillConfigManager.Instance.GetConfig<EnemySkill_DestroyConfig>();
    }

    protected override bool Condition()
    {
        Vector2Int index;
        EventManager.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, human.transform.position, false, out index);
        // An enemy that is off the grid cannot use this skill.
        if (!index.IsValid())
            return false;
        // The square spans Range tiles in each direction, so Range 1 checks the 8 neighbouring
        // tiles. Condition returns at the first trap it finds.
        for (int x = -Config.Range; x <= Config.Range; x++)
        {
            var newX = x + index.x;
            for (int y = -Config.Range; y <= Config.Range; y++)
            {
                if (x == 0 && y == 0)
                    continue;
                var newY = y + index.y;

                var newIndex = new Vector2Int(newX, newY);
                // Only indices that VerifyGridIndex reports as valid are read from TrapMap.
                EventManager.Instance.DispatchUniqueEvent(TerrainEvent.VerifyGridIndex, newIndex, out bool isValid);
                if (isValid)
                {
                    var traps = TrapManager.Instance.TrapMap[newIndex.x, newIndex.y];

                    if (traps.GroundTrap != null)
                        return true;
                    foreach (var item in traps.WallTrap)
                    {
                        if (item != null)
                            return true;
                    }
                }
            }
        }
        return false;
    }

    public override void OnStartWork()
    {
        base.OnStartWork();
        // Speed is 0 during the skill, and EndWork sets it to 1 rather than to any earlier value.
        human.SpeedFactor = 0;
    }

    public override void EndWork(bool isInterrupt)
    {
        base.EndWork(isInterrupt);
        human.SpeedFactor = 1;
    }


    /// <summary>
    /// 最终影响范围为 (2Config.Range + 1) ^ 2
    /// </summary>
    private void ReleaseSkill()
    {
        Vector2Int index;
        EventManager.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, human.transform.position, false, out index);
        // If the enemy is off the grid, the traps are skipped, but nearby enemies are still
        // damaged below.
        if (index.IsValid())
        {
            for (int x = -Config.Range; x <= Config.Range; x++)
            {
                for (int y = -Config.Range; y <= Config.Range; y++)
                {
                    if (x == 0 && y == 0)
                        continue;
                    Vector2Int newIndex = new Vector2Int(x + index.x, y + index.y);
                    EventManager.Instance.DispatchUniqueEvent(TerrainEvent.VerifyGridIndex, newIndex, out bool isValid);
                    if (isValid)
                    {
                        var traps = TrapManager.Instance.TrapMap[newIndex.x, newIndex.y];
                        if (traps.GroundTrap != null)
                            traps.GroundTrap.GetDamage(Config.Damage);
                        foreach (var item in traps.WallTrap)
                        {
                            if (item != null)
                                item.GetDamage(Config.Damage);
                        }
                    }
                }
            }
        }

        // Here Config.Range serves as the collection radius, and the loop stops at the first null
        // entry.
        EnemyController[] enemys = CircleCollection.Collect(human.transform.position, Config.Range);
        foreach (var item in enemys)
        {
            if (item == null)
                break;
            // ReferenceEquals skips the caster itself without going through Unity's overloaded
            // equality.
            if (object.ReferenceEquals(item, human))
                continue;
            item.GetDamage(Config.Damage);
        }
    }
}
