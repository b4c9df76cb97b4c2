/*
 * Runs a fear debuff while fearBuffTime counts down. The enemy is slowed through the shared
 * deceleration control and sent to points picked by its IFear component, with a new point chosen
 * each time it arrives. When the time goes below zero, the slow is removed, the target is reset to
 * the goal, and the fear keys and one-shot flag are reset, returning SUCCESS. Every other tick
 * returns FAILURE.
 */
using System.Collections.Generic;
using BT;
using UnityEngine;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 执行恐惧Buff的敌人
    /// </summary>
    public class Fearing : Node
    {
        /// <summary>
        /// True while the first fear target still has to be chosen. It is cleared after that choice
        /// and restored when fear ends, so the next fear picks afresh.
        /// </summary>
        private bool justOne = true;
        float burnDuration = 5f;
        Vector2Int goalTarget;

        protected override Status Execute()
        {
            if (behaviorTree.blackboard.Get("fearBuffTime") == null) return Status.FAILURE;
            object tf = behaviorTree.blackboard.Get("fearBuffTime");
            tf = (float)tf - Time.deltaTime;
            behaviorTree.blackboard["fearBuffTime"] = tf;
            EnemyController controller = behaviorTree.blackboard.Get<EnemyController>("enemyControler");

            // 减速一下
            if (!TMonoSingleton<DecelerationControl>.Instance.ChackDictionary(DecelerationType.FearDeceleration))
            {
                // This runs only while the deceleration control reports no fear entry. The result
                // scales both the controller's speed factor and the animation speed.
                float speed = TMonoSingleton<DecelerationControl>.Instance.CalSpeed(DecelerationType.FearDeceleration, controller.GetComponent<EnemyController>().SpeedFactor, (float)behaviorTree.blackboard.Get("fearDecelerationRate"));
                controller.SpeedFactor = controller.GetComponent<EnemyController>().SpeedFactor * speed;
                behaviorTree.blackboard.Get<EnemyAnimator>("animator").SetMoveSpeedRate(speed);
            }

            // 只会变更一次目标
            if (justOne)
            {
                goalTarget = controller.GetComponent<IFear>().SetTargetPoint();
                controller.ChangeTarget(goalTarget);
                justOne = false;
            }

            // 会不断计算新的目标
            if ((Vector2Int)behaviorTree.blackboard.Get("currPos") == goalTarget)
            {
                // Up to three picks are tried for a target that differs from the one just reached;
                // if all three repeat it, the enemy heads for the goal instead.
                int judgeTimes = 3;
                while (judgeTimes-- > 0)
                {
                    Vector2Int selectPos = controller.GetComponent<IFear>().SetTargetPoint();
                    if (goalTarget != selectPos)
                    {
                        goalTarget = selectPos;
                        break;
                    }
                    else
                    {
                        if(judgeTimes <= 0)
                        {
                            goalTarget = (Vector2Int)behaviorTree.blackboard.Get("goalPos");
                            break;
                        }
                    }
                }
                controller.ChangeTarget(goalTarget);
            }

            if ((float)behaviorTree.blackboard["fearBuffTime"] < 0)
            {
                // RemoveElement supplies the speed factor to use once the fear slow is gone, and
                // that factor replaces the controller's factor outright rather than multiplying
                // it.
                float speed = TMonoSingleton<DecelerationControl>.Instance.RemoveElement(DecelerationType.FearDeceleration);
                controller.SpeedFactor = controller.GetComponent<EnemyController>().SpeedFactor = speed;
                behaviorTree.blackboard.Get<EnemyAnimator>("animator").ResetMoveSpeed();
                behaviorTree.blackboard["targetPos"] = behaviorTree.blackboard.Get("goalPos");
                behaviorTree.blackboard.Remove("fearBuffTime");
                behaviorTree.blackboard.Remove("fearDuration");
                behaviorTree.blackboard.Remove("fearDecelerationRate");
                justOne = true;
                return Status.SUCCESS;
            }
            return Status.FAILURE;
        }
    }
}
