/*
 * Applies a timed burn to an enemy as a behavior-tree node. Each tick adds the frame time to the
 * blackboard's elapsed burn counter and deals burn damage scaled by frame time, credited to the
 * stored trap when there is one. Once more than five seconds have passed, it clears every burn key
 * and fires the controller's end-of-burn callback.
 */
using System.Collections.Generic;
using BT;
using UnityEngine;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 执行燃烧Buff的敌人
    /// </summary>
    public class Burning : Node
    {
        float burnDuration = 5f;

        protected override Status Execute()
        {
            if (behaviorTree.blackboard.Get("burningMoment") == null) return Status.FAILURE;
            // The blackboard key burnDuration holds elapsed seconds counting up, while the field
            // of the same name is the limit it is compared with.
            object t = (float)behaviorTree.blackboard.Get("burnDuration");
            t = (float)t + Time.deltaTime;
            behaviorTree.blackboard["burnDuration"] = t;
            EnemyController controller = behaviorTree.blackboard.Get<EnemyController>("enemyControler");
            // The damage is per second, so with burn 6 at 60 frames per second each tick deals
            // 0.1.
            if (controller != null && behaviorTree.blackboard["trap"] != null)
            {
                controller.GetDamage((float)behaviorTree.blackboard.Get("burn") * Time.deltaTime, (TrapBase)behaviorTree.blackboard.Get("trap"));
            }
            else if (controller != null && behaviorTree.blackboard["trap"] == null)
            {
                controller.GetDamage((float)behaviorTree.blackboard.Get("burn") * Time.deltaTime, null);
            }
            // Returns SUCCESS only on the tick the burn ends; every ongoing tick reports FAILURE.
            if ((float)t > burnDuration)
            {
                behaviorTree.blackboard.Remove("burningMoment");
                behaviorTree.blackboard.Remove("burnDuration");
                behaviorTree.blackboard.Remove("burn");
                behaviorTree.blackboard.Remove("trap");
                behaviorTree.blackboard.Get<EnemyController>("enemyControler").OnBurnBuffEnd?.Invoke();
                return Status.SUCCESS;
            }
            return Status.FAILURE;
        }
    }
}
