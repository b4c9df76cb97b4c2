/*
 * Points the blackboard's target position back at its goal position; it always succeeds.
 */
using BT;

using UnityEngine;

namespace Enemy.Behaviors
{
    public class ResetTarget : Node
    {
        protected override Status Execute()
        {
            behaviorTree.blackboard["targetPos"] = behaviorTree.blackboard.Get<Vector2Int>("goalPos");
            return Status.SUCCESS;
        }
    }
}
