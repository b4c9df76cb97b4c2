/*
 * Makes the enemy dance for PreWaitTime, then summons a random number of enemies one at a time at
 * its own grid cell. Tile movement is switched off from OnStartWork until EndWork.
 */
using UnityEngine;

public class EnemySkill_GodSummon : EnemySkillBase
{
    private EnemySkill_GodSummonConfig config;
    private int m_count;

    public EnemySkill_GodSummon()
    {
        this.config = TSingleton<SkillConfigManager>.Instance.GetConfig<EnemySkill_GodSummonConfig>();
        this.skillStages = new SkillStage[]
        {
            new SkillStage(1,2,null,
                new SkillClip(null,config.PreWaitTime,"Dance",-1f,null),
                null),
            new SkillStage(2,-1,null,
                new SkillClip(null,config.SummonDuration,null,new SkillEvent(1,summonEnemy)),
                null),
        };
    }

    protected override bool Condition()
    {
        return true;
    }

    public override void OnStartWork()
    {
        base.OnStartWork();
        // Random.Range on ints excludes the upper bound, so the +1 makes CountRange inclusive: a
        // range of (2, 4) gives 2, 3 or 4 summons.
        m_count = Random.Range(config.CountRange.x, config.CountRange.y + 1);
        activeMoveTile(false);
    }

    public override void EndWork(bool isInterrupt = false)
    {
        base.EndWork(isInterrupt);
        activeMoveTile(true);
    }

    private void activeMoveTile(bool active)
    {
        TSingleton<EventManager>.Instance.DispatchEvent(TerrainEvent.ActiveMoveTile, active);
    }

    private void summonEnemy()
    {
        // The count drops before the ID check, so a summon is still used up when no enemy IDs are
        // configured.
        m_count--;
        if (config.EnemyID.Count == 0)
        {
            Debug.Log($"技能：{SkillInfo.ID}未配置怪物ID");
            return;
        }
        int g = Random.Range(0, config.EnemyID.Count);
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, human.transform.position, false, out Vector2Int pos);
        TSingleton<EnemyGenerator>.Instance.Generate(config.EnemyID[g], pos, human.goalPos);
        // While summons remain, the summon stage's next index points at 2, its own index. Once
        // m_count reaches zero it goes back to -1, the value it started with.
        if(m_count <= 0)
        {
            skillStages[1].NextStageIndex = -1;
        }
        else
        {
            skillStages[1].NextStageIndex = 2;
        }
    }
}
