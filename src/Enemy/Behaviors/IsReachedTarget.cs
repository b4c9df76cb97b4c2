/*
 * A branch condition that is true when the enemy's cell equals a target that is not the goal. All
 * three cells are cached in Initialize.
 */
using BT;
using UnityEngine;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 如果敌人到达了一个非终点的目标则返回成功，否则返回失败。
    /// </summary>
    public class IsReachedTarget : Branch
    {
        Vector2Int currPos;
        Vector2Int goalPos;
        Vector2Int targetPos;

        public IsReachedTarget(Node child) : base(child) { }

        protected override void Initialize()
        {
            currPos = behaviorTree.blackboard.Get<Vector2Int>("currPos");
            goalPos = behaviorTree.blackboard.Get<Vector2Int>("goalPos");
            targetPos = behaviorTree.blackboard.Get<Vector2Int>("targetPos");
        }

        protected override bool Condition()
        {
            // A target equal to the goal always answers false, even when the enemy is standing on
            // it.
            if (targetPos == goalPos)
            {
                return false;
            }
            return currPos == targetPos;
        }
    }
}
