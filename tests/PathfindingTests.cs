using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>D* Lite path agents on a small level graph handed to PathfindingGraphManager.</summary>
    public class PathfindingTests
    {
        /// <summary>
        /// A 5x5 level, cell (x, y) at world (x, 0, y), all cells cost 1 except a wall (infinite
        /// cost, as Grid.MaxWeight gives walls) at x = 2 for y = 0..2, so from the left to the
        /// right the way runs through (2, 3) or (2, 4).
        /// </summary>
        private static void InitLevelGraph()
        {
            Graph graph = new Graph(new Vector2Int(5, 5));
            for (int x = 0; x < 5; x++)
            {
                for (int y = 0; y < 5; y++)
                {
                    graph.position[x, y] = new Vector3(x, 0, y);
                    graph.weight[x, y] = x == 2 && y <= 2 ? float.PositiveInfinity : 1;
                }
            }
            // The manager keeps the first graph a level gets; every test here hands over this one.
            TSingleton<PathfindingGraphManager>.Instance.InitGraph(TMonoSingleton<LevelManager>.Instance.CurrentLevelIndex, graph);
        }

        private static Vector3 At(int x, int y) => new Vector3(x, 0, y);

        [Fact]
        public void OnTheWayAreTheCellJustLeftAndTheCellsAheadToTheSameGoal()
        {
            using TestScene scene = new TestScene();
            InitLevelGraph();
            PathfindingAgent agent = new PathfindingAgent(new Vector2Int(1, 3), new Vector2Int(4, 3));
            agent.RefreshPath(new Vector2Int(1, 3));
            Assert.Equal(At(2, 3), agent.GetNextPosition());

            Assert.True(agent.IsOnTheWay(new Vector2Int(1, 3), new Vector2Int(4, 3)));
            Assert.True(agent.IsOnTheWay(new Vector2Int(3, 3), new Vector2Int(4, 3)));
            Assert.False(agent.IsOnTheWay(new Vector2Int(1, 4), new Vector2Int(4, 3)));
            Assert.False(agent.IsOnTheWay(new Vector2Int(3, 3), new Vector2Int(4, 0)));
        }

        [Fact]
        public void AVirtualObstacleTurnsOnlyItsOwnAgentAside()
        {
            using TestScene scene = new TestScene();
            InitLevelGraph();
            TSingleton<PathfindingAgentCreator>.Instance.Init(-1000);
            PathfindingAgent blocked = TSingleton<PathfindingAgentCreator>.Instance.GetPathfindingAgent(new Vector2Int(1, 3), new Vector2Int(4, 0));
            PathfindingAgent other = TSingleton<PathfindingAgentCreator>.Instance.GetPathfindingAgent(new Vector2Int(1, 3), new Vector2Int(4, 0));

            blocked.SetVirtualObstacle(new List<Vector2Int> { new Vector2Int(2, 3) }, 100);
            blocked.RefreshPath(new Vector2Int(1, 3));

            // Round by (2, 4) is 8 steps of cost 1; through (2, 3) now costs 101 for that step alone.
            Assert.Equal(At(1, 4), blocked.GetNextPosition());
            Assert.Equal(At(2, 3), other.GetNextPosition());
        }
    }
}
