/*
 * A healing skill for a wounded enemy. Once it is at half health or less with an edible enemy type
 * nearby, it searches every frame, eats one matching enemy at random and then ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySkill_EatEnemy : EnemySkillBase
{
    private EnemySkill_EatEnemyConfig Config;

    public EnemySkill_EatEnemy()
    {
        // Eat runs every frame until it has eaten an enemy and ended the skill.
        skillStages = new SkillStage[]
        {
            new SkillStage(1, -1, null, new SkillClip(t => Eat(), -1), null)
        };
        Config = SkillConfigManager.Instance.GetConfig<EnemySkill_EatEnemyConfig>();
    }

    protected override bool Condition()
    {
        if (human.CurrHP / human.Info.Health > 0.5f)
            return false;

        float tileSize = GlobalInfos.Get<float>(TerrainAttribute.Size);
        // The box extends Range tiles to each side of the enemy horizontally. For example, tile
        // size 1 and Range 2 pass 4 for both sides.
        EnemyController[] enemys = BoxCollection.Collect(human.transform.position, tileSize * Config.Range * 2, tileSize * Config.Range * 2, tileSize);
        foreach (var enemy in enemys)
        {
            if (enemy == null)
                break;
            if (enemy == human)
                continue;
            for (int i = 0; i < Config.EatEnemyID.Count; i++)
            {
                if (enemy.Info.ID == Config.EatEnemyID[i])
                    return true; // 只用于释放
            }
        }

        return false;
    }

    /// <summary>
    /// This list is reused between frames and cleared at the start of every Eat call.
    /// </summary>
    private List<EnemyController> enemys = new();
    private void Eat()
    {
        enemys.Clear();
        float tileSize = GlobalInfos.Get<float>(TerrainAttribute.Size);
        EnemyController[] tempEnemys = BoxCollection.Collect(human.transform.position, tileSize * Config.Range * 2, tileSize * Config.Range * 2, tileSize);
        foreach (var enemy in tempEnemys)
        {
            if (enemy == null)
                break;
            if (enemy == human)
                continue;
            for (int i = 0; i < Config.EatEnemyID.Count; i++)
            {
                // An ID listed twice in EatEnemyID adds the enemy twice, which raises its chance
                // in the random pick.
                if (enemy.Info.ID == Config.EatEnemyID[i])
                    enemys.Add(enemy);
            }
        }
        if (enemys.Count > 0)
        {
            int index = Random.Range(0, enemys.Count);
            // The victim's GameObject is destroyed directly rather than through Kill.
            Object.Destroy(enemys[index].gameObject);
            // This heals RecoverAmount of max health, capped at max. For example, Health 100 with
            // 0.2 adds 20.
            human.CurrHP += human.Info.Health * Config.RecoverAmount;
            if (human.CurrHP > human.Info.Health)
                human.CurrHP = human.Info.Health;

            // With no match, the skill keeps running and Eat retries on the next frame.
            EndWork(false);
        }
    }
}
