/*
 * Branch condition that lets its child run when the path must be planned again: when no
 * pathfinding agent is on the blackboard yet, or when the agent reports that going from currPos to
 * targetPos is not on its current path.
 */
namespace Enemy.Behaviors
{
    using UnityEngine;
    using Pathfinding;
    public class IsNotOnTheWay : BT.Branch
    {
        public IsNotOnTheWay(BT.Node child) : base(child)
        {
        }
        /// <summary>
        /// 目标位置不在原本的路径时，重新规划路径
        /// </summary>
        protected override bool Condition()
        {
            PathfindingAgent agent = 
                behaviorTree.blackboard.Get<PathfindingAgent>("pathfindingAgent");
            if (agent == null)
            {
                return true;
            }
            Vector2Int curPos = behaviorTree.blackboard.Get<Vector2Int>("currPos");
            Vector2Int targetPos = behaviorTree.blackboard.Get<Vector2Int>("targetPos");
            return !agent.IsOnTheWay(curPos, targetPos);
        }
    }
}
