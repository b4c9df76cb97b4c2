/*
 * Holds a frozen enemy still while FrozenFlag is set, keeping its animator inactive and returning
 * RUNNING. It ends early when UnFrozenFlag appears. It also ends once the timer passes
 * FrozenDuration, which additionally fires the controller's frozen-end callback. Both paths clear
 * FrozenFlag and reactivate the animator.
 */
using System.Collections.Generic;
using BT;
using UnityEngine;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 执行冰冻Buff的敌人
    /// </summary>
    public class Freeze : Node
    {
        private float timer;

        protected override void Initialize()
        {
            timer = 0;
        }

        protected override Status Execute()
        {
            if (behaviorTree.blackboard.Get("FrozenFlag") == null) return Status.FAILURE;
            // An early thaw skips the end-of-freeze callback, because only the timed path invokes
            // it.
            if (behaviorTree.blackboard.Get("UnFrozenFlag") != null)
            {
                behaviorTree.blackboard.Remove("UnFrozenFlag");
                UnFrozen();
                return Status.SUCCESS;
            }
            else
            {
                // The timer is reset only in Initialize.
                timer += Time.deltaTime;
            }
            behaviorTree.blackboard.Get<EnemyAnimator>("animator").SetActive(false);
            float duration = behaviorTree.blackboard.Get<float>("FrozenDuration");

            if (timer > duration)
            {
                UnFrozen();
                behaviorTree.blackboard.Get<EnemyController>("enemyControler").OnFrozenBuffEnd?.Invoke();
                return Status.SUCCESS;
            }

            return Status.RUNNING;
        }

        private void UnFrozen()
        {
            behaviorTree.blackboard.Remove("FrozenFlag");
            behaviorTree.blackboard.Get<EnemyAnimator>("animator").SetActive(true);
        }
    }
}
