/*
 * Picks a random enemy of Info.Type 1 inside a box of size Range around this enemy. At the Skill
 * clip's event, it multiplies that enemy's current health and sets its body size from the config.
 */
using UnityEngine;

public class EnemySkill_Mutation : EnemySkillBase
{
    private EnemySkill_MutationConfig Config;
    private EnemyController enemy;

    public EnemySkill_Mutation()
    {
        this.skillStages = new SkillStage[]
        {
            new SkillStage(1,-1,null,
                new SkillClip(null,1,"Skill",new SkillEvent(1,Mutation)),
                null),
        };
        Config = TSingleton<SkillConfigManager>.Instance.GetConfig<EnemySkill_MutationConfig>();
    }

    protected override bool Condition()
    {
        EnemyController[] enemys = BoxCollection.Collect(human.transform.position, Config.Range, Config.Range, 0.01f);
        int index = 0;
        for(int i = 0;i<enemys.Length;i++)
        {
            EnemyController Enemy = enemys[i];
            if (Enemy == null)
                break;
            // Swaps each match to the front, so every entry below index is type 1. For example, [A
            // type 0, B type 1, C type 1] becomes [B, C, A] with index 2, and the pick is B or C.
            if(Enemy.Info.Type == 1)
            {
                var t = enemys[index];
                enemys[index] = Enemy;
                enemys[i] = t;
                index++;
            }
        }
        if (index != 0)
        {
            int g = Random.Range(0, index);
            enemy = enemys[g];
            return true;
        }
        return false;
    }

    private void Mutation()
    {
        if (enemy == null)
            return;
        enemy.CurrHP *= Config.HealthIncreaseRate;
        enemy.BodySize = Config.BodyIncreaseRate;
    }
}
