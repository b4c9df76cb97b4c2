using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding {
    public class Node {
        public Vector3 Position { get; private set; }
        public float Cost { get; private set; }

        /// <summary>
        /// Neighbor positions of the node, where (x,y) represents the direction vector
        /// </summary>
        public List<Vector2Int> Neighbors { get; private set; }

        public Node(Vector2Int mapPos, Vector3 position, Vector2Int mapSize, float cost)
        {
            Position = position;
            Cost = cost;

            Neighbors = new List<Vector2Int>(4);
            // Neighbors hold only directions that stay on the map. With a 5x5 map, (0,0) gets
            // right and up, (2,0) gets left, right and up, and inner nodes get all four.
            if (mapPos.x > 0) Neighbors.Add(Vector2Int.left); // left bound
            if (mapPos.y > 0) Neighbors.Add(Vector2Int.down); // lower bound
            if (mapPos.x < mapSize.x - 1) Neighbors.Add(Vector2Int.right); // right bound
            if (mapPos.y < mapSize.y - 1) Neighbors.Add(Vector2Int.up); // upper bound
        }
    }
}
