/*
 * Asks the blackboard's pathfinding agent for the next waypoint and stores it as nextPosition. The
 * node fails if there is no agent or if the path gives no further position.
 */
using Pathfinding;
using UnityEngine;
using BT;
using Node = BT.Node;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 获得下一个节点的位置
    /// </summary>
    public class FindNext : Node
    {
        protected override Status Execute()
        {
            // 获取寻路代理
            PathfindingAgent pathfindingAgent =
                    behaviorTree.blackboard.Get<PathfindingAgent>("pathfindingAgent");
            if (pathfindingAgent == null)
            {
                return Status.FAILURE;
            }

            // 获取下一个节点
            Vector3? nextPosition = pathfindingAgent.GetNextPosition();
            // A null position leaves the previous nextPosition untouched on the blackboard.
            if (nextPosition == null)
            {
                return Status.FAILURE;
            }
            behaviorTree.blackboard["nextPosition"] = nextPosition.Value;

            return Status.SUCCESS;
        }
    }
}
