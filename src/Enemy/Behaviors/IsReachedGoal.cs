/*
 * Branch condition that runs its child once the enemy's world position is within stoppingDistance
 * of the goal cell.
 */
using UnityEngine;

namespace Enemy.Behaviors
{
    public class IsReachedGoal : BT.Branch
    {
        bool isInit = false;
        Vector3 goalPos;
        float stoppingDistance;
        public IsReachedGoal(BT.Node child) : base(child)
        {
        }
        /// <summary>
        /// Converts goalPos from a grid index to a world position through the terrain manager and
        /// caches it along with stoppingDistance, so Condition only has to measure a distance.
        /// </summary>
        protected override void Initialize()
        {
            if (isInit)
            {
                return;
            }
            goalPos = TSceneSingleton<TerrainManager>.Instance.GridIndex2Position(
                behaviorTree.blackboard.Get<Vector2Int>("goalPos"));
            stoppingDistance = behaviorTree.blackboard.Get<float>("stoppingDistance");
        }
        /// <summary>
        /// 判断高度，在终点就处理
        /// </summary>
        protected override bool Condition()
        {
            return Vector3.Distance(behaviorTree.transform.position,
                                    goalPos) <= stoppingDistance;
        }
    }
}
