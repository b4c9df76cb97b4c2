/*
 * Keeps a locked enemy's animator paused while lockDuration counts down, returning SUCCESS. When
 * the time runs out, the lock keys are removed and the node fails.
 */
using System.Collections.Generic;
using BT;
using UnityEngine;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 被锁定时暂停动画
    /// </summary>
    public class Locked : Node
    {
        protected override Status Execute()
        {
            object lockDuration = behaviorTree.blackboard.Get("lockDuration");
            if (lockDuration == null)
            {
                return Status.FAILURE;
            }
            // With NonTimeLocked set, the lock holds with no end: the countdown stops, and the
            // animator is not paused again here.
            if (behaviorTree.blackboard.Get("NonTimeLocked") != null)
            {
                return Status.SUCCESS;
            }
            lockDuration = (float)lockDuration - Time.deltaTime;
            // Expiry fails without resuming the animator.
            if ((float)lockDuration < 0)
            {
                behaviorTree.blackboard.Remove("lockDuration");
                behaviorTree.blackboard.Remove("isLocked");
                return Status.FAILURE;
            }

            behaviorTree.blackboard["lockDuration"] = lockDuration;
            behaviorTree.blackboard.Get<EnemyAnimator>("animator").Pause();
            return Status.SUCCESS;
        }
    }
}
