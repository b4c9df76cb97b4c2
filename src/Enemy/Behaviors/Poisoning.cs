/*
 * Runs a poison debuff. Each tick lowers poisonTime and deals poisonDamage per second, scaled by
 * frame time and credited to the stored trap if there is one. The enemy is also slowed through the
 * shared deceleration control. When the time drops below zero, the slow is replaced by the
 * control's restored factor, move animation speed is reset and every poison key is removed,
 * returning SUCCESS; other ticks return FAILURE.
 */
using System.Collections.Generic;
using BT;
using UnityEngine;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 执行中毒Buff的敌人
    /// </summary>
    public class Poisoning : Node
    {
        protected override Status Execute()
        {
            if (behaviorTree.blackboard.Get("poisonTime") == null) return Status.FAILURE;
            float n = (float)behaviorTree.blackboard.Get("poisonTime");
            n -= Time.deltaTime;
            behaviorTree.blackboard["poisonTime"] = n;
            EnemyController controller = behaviorTree.blackboard.Get<EnemyController>("enemyControler");
            if (controller != null && behaviorTree.blackboard["poisonTrap"] != null)
            {
                // With poisonDamage 10 at 60 frames per second, each tick deals about 0.17.
                controller.GetDamage((float)behaviorTree.blackboard.Get("poisonDamage") * Time.deltaTime, (TrapBase)behaviorTree.blackboard.Get("poisonTrap"));
            }
            else if (controller != null && behaviorTree.blackboard["poisonTrap"] == null)
            {
                controller.GetDamage((float)behaviorTree.blackboard.Get("poisonDamage") * Time.deltaTime, null);
            }


            // 中毒减速
            if (!TMonoSingleton<DecelerationControl>.Instance.ChackDictionary(DecelerationType.PoisionDeceleration))
            {
                // The slow is computed only while the control has no poison entry, and it
                // multiplies the current speed factor rather than a base value.
                float speed = TMonoSingleton<DecelerationControl>.Instance.CalSpeed(DecelerationType.PoisionDeceleration, controller.GetComponent<EnemyController>().SpeedFactor, (float)behaviorTree.blackboard.Get("poisonDeceleration"));
                controller.SpeedFactor = controller.GetComponent<EnemyController>().SpeedFactor * speed;
                behaviorTree.blackboard.Get<EnemyAnimator>("animator").SetMoveSpeedRate(speed);
            }

            // The final tick still deals its damage before cleanup.
            if (n < 0)
            {
                float speed = TMonoSingleton<DecelerationControl>.Instance.RemoveElement(DecelerationType.PoisionDeceleration);
                controller.SpeedFactor = controller.GetComponent<EnemyController>().SpeedFactor = speed;
                behaviorTree.blackboard.Get<EnemyAnimator>("animator").ResetMoveSpeed();
                behaviorTree.blackboard.Remove("poisonTime");
                behaviorTree.blackboard.Remove("poisonTrap");
                behaviorTree.blackboard.Remove("poisonDeceleration");
                behaviorTree.blackboard.Remove("poisonDamage");
                return Status.SUCCESS;
            }
            return Status.FAILURE;
        }
    }
}
