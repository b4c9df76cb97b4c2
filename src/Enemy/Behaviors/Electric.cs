/*
 * Models electrocution with the total time read from ElectricDuration when the node initializes.
 * Within that time it rolls for a stun at a configured interval. On a hit, the animator is paused
 * and jumped to random frames for ElectricStunDuration, then resumed, and the ElectricDuration key
 * is removed. The timers and stun flag are fields, so they carry across ticks until Initialize
 * resets them.
 */
using System.Collections.Generic;
using BT;
using UnityEngine;
using RealScene;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 执行触电Buff的敌人
    /// </summary>
    public class Electric : Node
    {
        private float m_timer;
        private float m_stunTimer;
        private float m_timerJudge;
        private float m_duration;

        private bool m_isStun;

        private EnemyAnimator m_animator;

        protected override void Initialize()
        {
            m_animator = behaviorTree.blackboard.Get<EnemyAnimator>("animator");
            m_duration = behaviorTree.blackboard.Get<float>("ElectricDuration");
            m_timer = 0;
            m_timerJudge = 0;
            m_isStun = false;
            m_stunTimer = 0;
        }

        protected override Status Execute()
        {
            // A duration of zero means no electric effect is active.
            if (m_duration == 0)
            {
                return Status.FAILURE;
            }

            m_timer += Time.deltaTime;
            m_timerJudge += Time.deltaTime;

            // Running out of total time ends any stun in progress, so the animator is resumed
            // before the node fails.
            if (m_timer > m_duration)
            {
                if (m_isStun)
                {
                    m_isStun = false;
                    endStun();
                }
                return Status.FAILURE;
            }
            else if (m_isStun)
            {
                float stunDuration = behaviorTree.blackboard.Get<float>("ElectricStunDuration");
                m_stunTimer += Time.deltaTime;

                if (m_stunTimer > stunDuration)
                {
                    endStun();
                    behaviorTree.blackboard.Remove("ElectricDuration");
                    return Status.SUCCESS;
                }
                else
                {
                    // While stunned, each tick jumps the paused animation to a random point, so
                    // the pose flickers.
                    stun();
                    return Status.RUNNING;
                }
            }
            else if (m_timerJudge > TSingleton<ChemicalSystem>.Instance.Config.ElectricJudgeInterval)
            {
                // The judge timer restarts whether or not the roll succeeds, so one roll happens
                // per ElectricJudgeInterval; with probability 0.3, each roll stuns 30% of the
                // time.
                m_timerJudge = 0;
                float p = UnityEngine.Random.value;
                float probability = behaviorTree.blackboard.Get<float>("ElectricProbability");
                if (p < probability)
                {
                    m_isStun = true;
                    m_stunTimer = 0;
                    startStun();
                    return Status.RUNNING;
                }
            }

            return Status.FAILURE;
        }

        private void startStun()
        {
            m_animator = behaviorTree.blackboard.Get<EnemyAnimator>("animator");
            m_animator.Pause();
        }

        private void stun()
        {
            float p = UnityEngine.Random.value;
            m_animator.SetAnimationPrograss(p);
        }

        private void endStun()
        {
            m_animator = behaviorTree.blackboard.Get<EnemyAnimator>("animator");
            m_animator.Continue();
        }
    }
}
