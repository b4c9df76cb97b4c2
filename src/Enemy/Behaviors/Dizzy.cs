/*
 * Stuns the enemy while dizzyDuration counts down, keeping its animator inactive and returning
 * SUCCESS. On expiry it removes the key, reactivates the animator and fails.
 */
using System.Collections.Generic;
using BT;
using UnityEngine;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 执行眩晕Buff的敌人
    /// </summary>
    public class Dizzy : Node
    {
        protected override Status Execute()
        {
            object t = behaviorTree.blackboard.Get("dizzyDuration");
            if (t == null) return Status.FAILURE;
            t = (float)t - Time.deltaTime;
            // Expiry reports FAILURE, the same as having no dizziness, so the tree moves on that
            // tick.
            if ((float)t < 0)
            {
                behaviorTree.blackboard.Remove("dizzyDuration");
                behaviorTree.blackboard.Get<EnemyAnimator>("animator").SetActive(true);
                return Status.FAILURE;
            }
            behaviorTree.blackboard["dizzyDuration"] = t;
            behaviorTree.blackboard.Get<EnemyAnimator>("animator").SetActive(false);
            return Status.SUCCESS;
        }
    }
}
