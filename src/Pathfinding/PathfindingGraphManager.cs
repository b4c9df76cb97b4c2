/*
 * Builds and caches pathfinding node grids per level and grid size. InitGraph must run first for a
 * level, turning a Graph of positions and weights into the size-1 node grid. GetGraph then derives
 * grids for larger agents from that grid on first request and caches them. GetCurrLevelGraph does
 * the same for the level that LevelManager reports as current.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// Raw level data: a world position and a cost weight per cell, each array size.x by size.y.
    /// </summary>
    public struct Graph
    {
        public Vector2Int size;
        public Vector3[,] position;
        public float[,] weight;

        public Graph(Vector2Int size)
        {
            this.size = size;
            this.position = new Vector3[size.x, size.y];
            this.weight = new float[size.x, size.y];
        }

        public override string ToString()
        {
            var _str = "";
            for (int i = 0; i < size.x; i++)
            {
                for (int j = 0; j < size.y; j++)
                {
                    // Cells with positive-infinity weight print as -1 in the tab-separated dump,
                    // with one row per x index.
                    var _weight = float.IsPositiveInfinity(weight[i, j]) ? -1 : weight[i, j];
                    _str += _weight + "\t";
                }
                _str += "\n";
            }
            return _str;
        }
    }

    /// <summary>
    /// 寻路图
    /// (levelIndex, gridSize)=>grap
    /// </summary>
    public class PathfindingGraphManager : TSingleton<PathfindingGraphManager>
    {
        Dictionary<(int, int), Node[,]> graphs = new Dictionary<(int, int), Node[,]>();

        PathfindingGraphManager() { }

        /// <summary>
        /// 某个关卡未初始化，初始化；已初始化不操作
        /// </summary>
        public void InitGraph(int levelIndex, Graph graph)
        {
            // Keyed on grid size 1 only, so a second InitGraph for the same level is ignored even
            // if it passes a different graph.
            if (graphs.ContainsKey((levelIndex, 1)))
            {
                return;
            }

            var size = graph.size;
            Node[,] graphNodes = new Node[size.x, size.y];
            for (int i = 0; i < size.x; i++)
            {
                for (int j = 0; j < size.y; j++)
                {
                    graphNodes[i, j] = new Node(new Vector2Int(i, j), graph.position[i, j], size, graph.weight[i, j]);
                }
            }
            graphs.Add((levelIndex, 1), graphNodes);
        }

        public Node[,] GetCurrLevelGraph(int gridSize)
        {
            return GetGraph(LevelManager.Instance.CurrentLevelIndex, gridSize);
        }

        /// <summary>
        /// 返回对应关卡对应gridSize的图
        /// </summary>
        public Node[,] GetGraph(int levelIndex, int gridSize)
        {
            // A level with no size-1 grid makes the dictionary lookup below throw
            // KeyNotFoundException.
            if (!graphs.ContainsKey((levelIndex, gridSize)))
            {
                var graph1 = graphs[(levelIndex, 1)];
                // Each node covers a gridSize square anchored at its lowest-index cell, so a 10 by
                // 8 grid with gridSize 3 yields 8 by 6 nodes.
                Vector2Int size = new Vector2Int(graph1.GetLength(0) - gridSize + 1,
                                               graph1.GetLength(1) - gridSize + 1);
                Node[,] graphSizeN = new Node[size.x, size.y];
                for(int i = 0; i < size.x; i++)
                {
                    for(int j = 0; j < size.y; j++)
                    {
                        // The node takes the highest cost under its square, so one infinite-cost
                        // cell makes the whole footprint infinite.
                        float cost = -1;
                        for(int x = 0; x < gridSize; x++)
                        {
                            for (int y = 0; y < gridSize; y++)
                            {
                                if (graph1[i + x, j + y].Cost > cost)
                                {
                                    cost = graph1[i + x, j + y].Cost;
                                }                                
                            }
                        }
                        Vector3 center = Vector3.zero;
                        // Even sizes have no middle cell, so the center is the midpoint of the two
                        // corner cells. E.g. gridSize 2 at (0,0) averages cells (0,0) and (1,1),
                        // while gridSize 3 uses cell (1,1) directly.
                        if (gridSize % 2 == 0)
                        {
                            center = (graph1[i, j].Position + 
                                      graph1[i + gridSize - 1, j + gridSize - 1].Position) / 2;
                        }
                        else
                        {
                            center = graph1[i + gridSize / 2, j + gridSize / 2].Position;
                        }
                        graphSizeN[i, j] = new Node(new Vector2Int(i, j), center, size, cost);
                    }
                }
                graphs.Add((levelIndex, gridSize), graphSizeN);
            }
            return graphs[(levelIndex, gridSize)];
        }
    }
}
