/*
 * Records a stop request with the current frame number and zeroes the stored velocity; it always
 * succeeds.
 */
using BT;

using UnityEngine;

namespace Enemy.Behaviors
{
    public class StopWalking : Node
    {
        protected override Status Execute()
        {
            behaviorTree.blackboard["StopWalkFlag"] = true;
            behaviorTree.blackboard["StopWalkFrame"] = Time.frameCount;
            behaviorTree.blackboard["velocity"] = Vector3.zero;
            return Status.SUCCESS;
        }
    }
}
