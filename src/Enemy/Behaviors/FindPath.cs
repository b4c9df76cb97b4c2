/*
 * Builds or reuses the enemy's pathfinding agent, then refreshes its path from the current cell.
 * On first use, Initialize creates an agent that treats a random subset of the level's virtual
 * walls as weighted obstacles. If the blackboard target differs from the one last used, it builds
 * a new agent without those walls; otherwise it reuses the stored agent.
 */
using System.Collections.Generic;
using BT;
using Node = BT.Node;
using UnityEngine;
using Pathfinding;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 获取新一轮的路径
    /// </summary>
    public class FindPath : Node
    {
        private PathfindingAgent agent;
        /// <summary>
        /// The target the current agent was built for, compared in Initialize to detect a change of
        /// target.
        /// </summary>
        private Vector2Int targetPos;

        protected override void Initialize()
        {
            if (behaviorTree.blackboard.Get("pathfindingAgent") == null) InitAgent(true);
            else if(behaviorTree.blackboard.Get<Vector2Int>("targetPos") != targetPos) InitAgent(false);
            else agent = behaviorTree.blackboard.Get<PathfindingAgent>("pathfindingAgent");
        }

        protected override Status Execute()
        {
            if(agent == null)
            {
                return Status.FAILURE;
            }
            Vector2Int currPos = behaviorTree.blackboard.Get<Vector2Int>("currPos");
            agent.RefreshPath(currPos);

            return Status.SUCCESS;
        }

        private void InitAgent(bool firstInit)
        {
            Vector2Int currPos = behaviorTree.blackboard.Get<Vector2Int>("currPos");
            Vector2Int goalPos = behaviorTree.blackboard.Get<Vector2Int>("targetPos");
            EnemyInfoTemp info = behaviorTree.blackboard.Get<EnemyInfoTemp>("enemyInfo");
            agent = TSingleton<PathfindingAgentCreator>.Instance.GetPathfindingAgent(currPos, goalPos, info.Grid);
            if (firstInit)
            {
                // Virtual obstacles are added only when the first agent is built; an agent rebuilt
                // for a new target has none.
                agent.SetVirtualObstacle(GetRandomVirtualObstacles(), GlobalInfos.Get<float>(TerrainAttribute.VirtualWallObsWeight));
            }
            behaviorTree.blackboard["pathfindingAgent"] = agent;
            targetPos = goalPos;
        }

        private List<Vector2Int> GetRandomVirtualObstacles()
        {
            List<Vector2Int> list = new();
            List<Vector2Int> list1 = GlobalInfos.Get<List<Vector2Int>>(TerrainAttribute.VirtualWallList);
            int totalCount = list1.Count;
            // The number of virtual walls to keep, drawn uniformly between the configured minimum
            // and the total inclusive, since integer Random.Range excludes its upper bound.
            int restCount = Random.Range(GlobalInfos.Get<int>(LevelLogicAttribute.MinVirtualObstacle), totalCount + 1);
            if (restCount == 0)
            {
                return list;
            }
            else if(restCount == totalCount)
            {
                list.AddRange(list1);
            }
            else
            {
                for (int i = 0; i < totalCount; i++)
                {
                    // Each wall is kept with probability equal to the number still needed over the
                    // number still unseen, which yields exactly restCount walls in list order. For
                    // example, needing 2 of 5, the first wall is kept with chance 2/5, and once
                    // the number needed equals the number left the chance is 1.
                    float randomP = (float)restCount / (totalCount - i);
                    if (Random.Range(0f, 1f) <= randomP) {
                        list.Add(GlobalInfos.Get<List<Vector2Int>>(TerrainAttribute.VirtualWallList)[i]);
                        restCount--;
                        if(restCount <= 0){
                            break;
                        }
                    }
                }
            }         
            return list;
        }
    }
}
