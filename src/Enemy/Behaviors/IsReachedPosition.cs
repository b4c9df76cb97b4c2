/*
 * A branch condition that is true when the enemy is within stoppingDistance of the stored
 * nextPosition.
 */
using BT;
using UnityEngine;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 如果敌人已经足够靠近道路中间的某个节点则返回成功，否则返回失败。
    /// </summary>
    public class IsReachedPosition : Branch
    {
        float stoppingDistance;
        Vector3 nextPosition;

        public IsReachedPosition(Node child) : base(child) { }

        protected override void Initialize()
        {
            // Both values are cached at initialization, while the transform position is read fresh
            // on each check.
            nextPosition = behaviorTree.blackboard.Get<Vector3>("nextPosition");
            stoppingDistance = behaviorTree.blackboard.Get<float>("stoppingDistance");
        }

        protected override bool Condition()
        {
            return Vector3.Distance(behaviorTree.transform.position, nextPosition) <= stoppingDistance;
        }
    }
}
