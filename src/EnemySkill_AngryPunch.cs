/*
 * A melee skill whose condition always holds. It plays the Attack clip, and at the clip's event
 * Punch kills enemies inside a square kill range to heal this enemy, then knocks the remaining
 * nearby enemies upward.
 */
using UnityEngine;

public class EnemySkill_AngryPunch : EnemySkillBase
{
    private EnemySkill_AngryPunchConfig config;

    public EnemySkill_AngryPunch()
    {
        config = SkillConfigManager.Instance.GetConfig<EnemySkill_AngryPunchConfig>();
        // Condition满足后 -> 播动画 -> 跳出震荡击杀 -> 结束
        skillStages = new SkillStage[]
        {
            new SkillStage
            (
                1,
                -1,
                null,
                new SkillClip(null,1f,"Attack",new SkillEvent(0.7f,Punch)),
                null
            )
        };
    }

    protected override bool Condition()
    {
        return true;
    }

    private void Punch()
    {
        EffectManager.Instance.Play(1013, human.transform.position, null, null);

        EnemyController[] enemys = BoxCollection.Collect(human.transform.position, config.QuakeRange, config.QuakeRange, 0.1f);
        var center = human.transform.position;
        foreach (var item in enemys)
        {
            // The loop stops at the first null entry of the collected array.
            if (item == null)
                break;
            if (item == human)
                continue;
            bool isFlash = false;
            // The position is copied before Kill, so the asynchronously spawned coin still appears
            // where the enemy stood.
            var coinPos = item.transform.position;
            if (checkDistance(center, item.transform.position) <= config.KillRange)
            {
                // Buff
                human.CurrHP += item.CurrHP * config.RecoverRate;
                if (human.CurrHP > config.MaxRecover)
                    human.CurrHP = config.MaxRecover;
                if (!isFlash)
                {
                    isFlash = true;
                    EffectManager.Instance.Play(1014, Vector3.zero, human.transform, null);
                }

                AssetsManager.Instance.InstantiateAsync("BuffCoin", (GameObject GO) =>
                {
                    if (GO == null)
                        return;
                    GO.GetComponent<BuffCoin>().Throw(coinPos, coinPos);
                });
                item.Kill(false);
            }
            else
            {
                // 震飞
                item.Shifted(Vector3.up, config.QuakeHeight);
            }
        }
    }

    /// <summary>
    /// <br>计算半径</br>
    /// <br>因为相邻地块距离视作半径1</br>
    /// </summary>
    private static int checkDistance(Vector3 center, Vector3 pos)
    {
        // This is the larger of the x and z offsets, rounded up, with y ignored. Offsets (1.2,
        // 0.4) give max 1.2, so the result is 2.
        float x = Mathf.Abs(pos.x - center.x);
        float z = Mathf.Abs(pos.z - center.z);
        return Mathf.CeilToInt(Mathf.Max(x, z));
    }
}
