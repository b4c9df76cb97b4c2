/*
 * When this enemy is low on health and its FerrymanBuff has counted deaths, it kills itself and
 * spawns one enemy per counted death, each between a random born point and a random end point.
 */
using System.Collections.Generic;

public class EnemySkill_Ferryman : EnemySkillBase
{
    private EnemySkill_FerrymanConfig config;
    private EnemySkill_FerrymanBuff m_skill;

    public EnemySkill_Ferryman()
    {
        config = SkillConfigManager.Instance.GetConfig<EnemySkill_FerrymanConfig>();

        skillStages = new SkillStage[]
        {
            new SkillStage
            (
                1,
                -1,
                new SkillClip(null,config.PreSkillDuration,null,null),
                new SkillClip(null,0f,null,new SkillEvent(1,Release)),
                null
            )
        };
    }

    public override void Start()
    {
        base.Start();
        // Init starts skills in ID order and lists each one only after its Start. This finds the
        // buff only if its ID comes earlier; otherwise Condition stays false.
        m_skill = skillController.GetSkill<EnemySkill_FerrymanBuff>();
    }

    protected override bool Condition()
    {
        if (m_skill == null)
            return false;
        if (m_skill.BuffCount == 0)
            return false;
        // Health is compared as a percentage, so HealthCondition is on a 0 to 100 scale.
        if ((human.CurrHP / human.Info.Health) * 100 > config.HealthCondition)
            return false;
        return true;
    }

    private void Release()
    {
        human.Kill(false);
        var born = GlobalInfos.Get<List<UnityEngine.Vector2Int>>(TerrainAttribute.BornPoints);
        var end = GlobalInfos.Get<List<UnityEngine.Vector2Int>>(TerrainAttribute.EndPoints);
        for (int i = 0; i < m_skill.BuffCount; i++)
        {
            var bornIndex = UnityEngine.Random.Range(0, born.Count);
            var endIndex = UnityEngine.Random.Range(0, end.Count);
            EnemyGenerator.Instance.Generate(config.EnemyID, born[bornIndex], end[endIndex]);
        }
    }
}
