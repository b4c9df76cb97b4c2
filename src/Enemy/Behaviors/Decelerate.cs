/*
 * Applies a timed slow: while the blackboard's decelerateDuration counts down, it writes the slow
 * rate into velocityFactor and the animator's move speed. When the time runs out, it restores both
 * to normal and drops the duration key.
 */
using System.Collections.Generic;
using BT;
using UnityEngine;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 执行减速Buff的敌人
    /// </summary>
    public class Decelerate : Node
    {
        protected override Status Execute()
        {
            // A frozen enemy skips the slow, which leaves its countdown paused until the freeze
            // ends.
            if (behaviorTree.blackboard.Get("FrozenFlag") != null) return Status.FAILURE;
            object rate = behaviorTree.blackboard.Get("decelerate");
            object duration = behaviorTree.blackboard.Get("decelerateDuration");
            behaviorTree.blackboard.Get<float>("velocityFactor");
            if (duration == null) return Status.FAILURE;
            duration = (float)duration - Time.deltaTime;
            if ((float)duration >= 0f)
            {
                behaviorTree.blackboard["decelerateDuration"] = duration;
                behaviorTree.blackboard["velocityFactor"] = (float)rate;
                behaviorTree.blackboard.Get<EnemyAnimator>("animator").SetMoveSpeedRate((float)rate);
            }
            else
            {
                // Only the duration key is removed here; the decelerate rate stays on the
                // blackboard.
                behaviorTree.blackboard["velocityFactor"] = 1f;
                behaviorTree.blackboard.Get<EnemyAnimator>("animator").ResetMoveSpeed();
                behaviorTree.blackboard.Remove("decelerateDuration");
            }
            return Status.SUCCESS;
        }
    }
}
