/*
 * Handles the boss's death, with one extra life for each entry in BossConfig.Health after the
 * first. While lives remain, it counts the death in DeadTimes, queues a jump to the Stage, passes
 * one skill id to SetMask and schedules a rest. It also disables the chemistry receiver and
 * collider and refills HP from the next Health entry. On the last death it plays sound and
 * effects, disables the controller, starts the dead animation, stops every tracked effect and
 * schedules the object's destruction. Either way it returns SUCCESS.
 */
using System.Collections.Generic;

namespace Enemy.TreeMan.Behaviors
{
    public class Dead : BT.Node
    {
        float duration = 2f;
        /// <summary>
        /// Indexed by DeadTimes - 1 after the increment, so the first revive uses 11 and the second
        /// uses 12.
        /// </summary>
        int[] maskSkill = new int[] { 11, 12 };
        protected override BT.Node.Status Execute()
        {
            int deadTimes = behaviorTree.blackboard.Get<int>("DeadTimes");
            BossCommonConfig bossConfig = behaviorTree.blackboard.Get<BossCommonConfig>("BossConfig");
            // Example: with three Health entries, deaths at DeadTimes 0 and 1 revive the boss with
            // Health[1] and then Health[2]; at DeadTimes 2 it dies for good.
            if (deadTimes < bossConfig.Health.Length - 1)
            {
                behaviorTree.blackboard["DeadTimes"] = deadTimes = deadTimes + 1;

                // jump
                behaviorTree.blackboard["PreJump"] = true;
                behaviorTree.blackboard.Set("JumpPos", behaviorTree.transform.position);
                behaviorTree.blackboard["JumpTargetPos"] = behaviorTree.blackboard.Get<UnityEngine.GameObject>("Stage").transform.position;

                // skill
                behaviorTree.blackboard.Get<EnemySkillController>("skillController").SetMask(new int[] { maskSkill[deadTimes-1] }, false);

                // 暂停
                behaviorTree.blackboard["Rest"] = true;
                behaviorTree.blackboard["RestTime"] = (float)bossConfig.RelaxTime[deadTimes - 1];

                // 取消reactor
                behaviorTree.blackboard.Get<EnemyChemistryReceiver>("ChemistryReceiver").SetActive(false);
                behaviorTree.blackboard.Get<UnityEngine.Collider>("collider").enabled = false;
                behaviorTree.blackboard.Get<EnemyController>("enemyControler").CurrHP = bossConfig.Health[deadTimes];
            }
            else
            {
                TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.KidDeath);
                behaviorTree.blackboard.Get<EnemyController>("enemyControler").enabled = false;
                TSceneSingleton<EffectManager>.Instance.Play(1007,
                    behaviorTree.transform.position + UnityEngine.Vector3.up * 0.5f);
                // The second effect fires at 80% of duration (1.6 s), and the object is destroyed
                // one second after the 2 s dead animation.
                var timer = new Timer(duration * 0.8f, (float time) =>
                {
                    TSceneSingleton<EffectManager>.Instance.Play(1002,
                        behaviorTree.transform.position);
                });
                TMonoSingleton<TimeManager>.Instance.AddTimer(timer);
                timer = new Timer(duration + 1, (float time) =>
                {
                    TSingleton<AssetsManager>.Instance.DestroyGameobject(behaviorTree.gameObject);
                });
                TMonoSingleton<TimeManager>.Instance.AddTimer(timer);
                behaviorTree.blackboard.Get<EnemyAnimator>("animator").SwitchTo("Dead", "DeadSpeed", duration, true);

                List<EffectBase> effects = behaviorTree.blackboard.Get<List<EffectBase>>("EffectList");
                foreach (EffectBase effect in effects)
                {
                    if (effect != null)
                    {
                        effect.Stop();
                    }
                }
                effects.Clear();
            }

            return BT.Node.Status.SUCCESS;
        }
    }
}
