/*
 * Singleton that keeps one prototype pathfinding agent per goal cell and grid size for the current
 * level, and hands out clones of it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class PathfindingAgentCreator : TSingleton<PathfindingAgentCreator>
    {
        
        /// <summary>
        /// 相同的终点和寻路大小，返回的是不同的对象
        /// </summary>
        Dictionary<(Vector2Int, int), PathfindingAgent> prototypes;
        int levelID = -1;
        PathfindingAgentCreator()
        {
            prototypes = new Dictionary<(Vector2Int, int), PathfindingAgent>();
        }

        /// <summary>
        /// Clears the prototypes only when the level id changes; calling again with the same id
        /// keeps them.
        /// </summary>
        public void Init(int levelID)
        {
            if (this.levelID == levelID)
            {
                return;
            }
            this.levelID = levelID;
            prototypes.Clear();            
        }
        public PathfindingAgent GetPathfindingAgent(Vector2Int startPos, Vector2Int goalPos, int gridSize = 1)
        {
            if (!prototypes.ContainsKey((goalPos, gridSize)))
            {
                PathfindingAgent newAgent = new PathfindingAgent(startPos, goalPos, gridSize);
                prototypes.Add((goalPos, gridSize), newAgent);
            }
            // The prototype's path is refreshed from the new start before cloning, so each caller
            // gets a separate agent for its own start position.
            prototypes[(goalPos, gridSize)].RefreshPath(startPos);
            return (PathfindingAgent)prototypes[(goalPos, gridSize)].Clone();
        }
    }
}
