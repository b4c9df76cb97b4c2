using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// One walker's path to a goal over the current level's graph for its grid size, searched
    /// with D* Lite: g and rhs are costs to the goal, searched backwards from the goal, so a new
    /// start (RefreshPath) or changed cell costs (SetVirtualObstacle) reuse the earlier search.
    /// Stepping onto a cell costs that cell's cost, so a blocked (infinite) cell is never entered
    /// but can still be left. Start and goal are cells, each taken as its node (StateAt).
    /// </summary>
    public class PathfindingAgent : ICloneable
    {
        private Node[,] graph;
        private State[,] states;
        private PriorityQueue<State> open;
        private State goal;
        /// <summary>
        /// Where the walker is: the node the path runs from. GetNextPosition moves it on.
        /// </summary>
        private State start;
        /// <summary>
        /// The node the walker left for start, which it may still stand on.
        /// </summary>
        private State previous;
        /// <summary>
        /// start at the last search; km adds up the heuristic distance start has moved since the
        /// first search, so queued keys stay comparable.
        /// </summary>
        private State last;
        private float km;
        /// <summary>
        /// The lowest finite cell cost, times the grid distance, is the heuristic; it never
        /// overestimates.
        /// </summary>
        private float minCost;

        /// <summary>
        /// Used only by Clone.
        /// </summary>
        private PathfindingAgent() { }

        public PathfindingAgent(Vector2Int start, Vector2Int goal, int gridSize = 1)
        {
            graph = TSingleton<PathfindingGraphManager>.Instance.GetCurrLevelGraph(gridSize);
            states = new State[graph.GetLength(0), graph.GetLength(1)];
            minCost = float.PositiveInfinity;
            for (int i = 0; i < graph.GetLength(0); i++)
            {
                for (int j = 0; j < graph.GetLength(1); j++)
                {
                    states[i, j] = new State(new Vector2Int(i, j));
                    states[i, j].c = graph[i, j].Cost;
                    if (graph[i, j].Cost < minCost)
                    {
                        minCost = graph[i, j].Cost;
                    }
                }
            }
            // A graph with no open cell has no path at all; 0 keeps the heuristic finite.
            if (float.IsPositiveInfinity(minCost))
            {
                minCost = 0;
            }
            LinkNeighbors();

            open = new PriorityQueue<State>();
            this.goal = StateAt(goal);
            this.start = last = StateAt(start);
            km = 0;
            this.goal.rhs = 0;
            this.goal.k = CalculateKey(this.goal);
            open.Enqueue(this.goal);
            ComputeShortestPath();
        }

        /// <summary>
        /// Plans again from start, the cell the walker stands on now.
        /// </summary>
        public void RefreshPath(Vector2Int start)
        {
            this.start = StateAt(start);
            previous = null;
            UpdateStart();
            ComputeShortestPath();
        }

        /// <summary>
        /// Moves on to the next node of the path and returns its position; null at the goal or
        /// when the goal can't be reached.
        /// </summary>
        public Vector3? GetNextPosition()
        {
            State next = NextOf(start);
            if (next == null)
            {
                return null;
            }
            previous = start;
            start = next;
            return graph[next.MapPos.x, next.MapPos.y].Position;
        }

        /// <summary>
        /// Makes the given cells cost their own cost plus weight for this agent only, and plans
        /// again around them.
        /// </summary>
        public void SetVirtualObstacle(List<Vector2Int> obstacles, float weight)
        {
            UpdateStart();
            foreach (Vector2Int position in obstacles)
            {
                State state = states[position.x, position.y];
                state.c = graph[position.x, position.y].Cost + weight;
                // The steps into this cell changed, and those start from its neighbours.
                foreach (State neighbor in state.neighbors)
                {
                    UpdateVertex(neighbor);
                }
            }
            ComputeShortestPath();
        }

        /// <summary>
        /// True when goal is this agent's goal and position lies on the path being walked: the
        /// node just left, or a node from the current one to the goal.
        /// </summary>
        public bool IsOnTheWay(Vector2Int position, Vector2Int goal)
        {
            if (StateAt(goal) != this.goal)
            {
                return false;
            }
            if (previous == StateAt(position))
            {
                return true;
            }
            // A path visits each node at most once, which bounds the walk.
            State state = start;
            for (int steps = states.Length; state != null && steps > 0; steps--)
            {
                if (state == StateAt(position))
                {
                    return true;
                }
                state = NextOf(state);
            }
            return false;
        }

        /// <summary>
        /// A copy with its own states and open list, so changing one agent's costs or start leaves
        /// the other alone; the graph is shared.
        /// </summary>
        public object Clone()
        {
            PathfindingAgent clone = new PathfindingAgent
            {
                graph = graph,
                states = new State[states.GetLength(0), states.GetLength(1)],
                open = new PriorityQueue<State>(),
                km = km,
                minCost = minCost
            };
            for (int i = 0; i < states.GetLength(0); i++)
            {
                for (int j = 0; j < states.GetLength(1); j++)
                {
                    clone.states[i, j] = (State)states[i, j].Clone();
                }
            }
            clone.LinkNeighbors();
            for (int i = 0; i < states.GetLength(0); i++)
            {
                for (int j = 0; j < states.GetLength(1); j++)
                {
                    if (open.Contains(states[i, j]))
                    {
                        clone.open.Enqueue(clone.states[i, j]);
                    }
                }
            }
            clone.goal = clone.StateOf(goal);
            clone.start = clone.StateOf(start);
            clone.previous = clone.StateOf(previous);
            clone.last = clone.StateOf(last);
            return clone;
        }

        /// <summary>
        /// The node of a cell: the one whose block of cells starts at it, or along the far edges,
        /// where the graph of a larger grid size has no node starting, the last one over it.
        /// </summary>
        private State StateAt(Vector2Int cell)
        {
            return states[Mathf.Min(cell.x, states.GetLength(0) - 1), Mathf.Min(cell.y, states.GetLength(1) - 1)];
        }

        /// <summary>
        /// The state at the same cell as other (one of another agent's states), or null.
        /// </summary>
        private State StateOf(State other)
        {
            return other == null ? null : states[other.MapPos.x, other.MapPos.y];
        }

        private void LinkNeighbors()
        {
            for (int i = 0; i < states.GetLength(0); i++)
            {
                for (int j = 0; j < states.GetLength(1); j++)
                {
                    List<Vector2Int> directions = graph[i, j].Neighbors;
                    states[i, j].neighbors = new List<State>(directions.Count);
                    foreach (Vector2Int direction in directions)
                    {
                        states[i, j].neighbors.Add(states[i + direction.x, j + direction.y]);
                    }
                }
            }
        }

        /// <summary>
        /// The neighbour that is cheapest to go on through toward the goal; null at the goal or
        /// when every way on costs infinity.
        /// </summary>
        private State NextOf(State state)
        {
            if (state == goal)
            {
                return null;
            }
            State next = null;
            float best = float.PositiveInfinity;
            foreach (State neighbor in state.neighbors)
            {
                float cost = neighbor.c + neighbor.g;
                if (cost < best)
                {
                    best = cost;
                    next = neighbor;
                }
            }
            return next;
        }

        /// <summary>
        /// Brings km up to date with how far start moved since the last search; done before any
        /// key is computed for a new search.
        /// </summary>
        private void UpdateStart()
        {
            km += Heuristic(last, start);
            last = start;
        }

        private float Heuristic(State a, State b)
        {
            int distance = Mathf.Abs(a.MapPos.x - b.MapPos.x) + Mathf.Abs(a.MapPos.y - b.MapPos.y);
            return distance * minCost;
        }

        private (float, float) CalculateKey(State state)
        {
            float min = Mathf.Min(state.g, state.rhs);
            return (min + Heuristic(start, state) + km, min);
        }

        /// <summary>
        /// Recomputes rhs from the neighbours and queues the state exactly when it is
        /// inconsistent (g differs from rhs).
        /// </summary>
        private void UpdateVertex(State state)
        {
            if (state != goal)
            {
                state.rhs = float.PositiveInfinity;
                foreach (State neighbor in state.neighbors)
                {
                    state.rhs = Mathf.Min(state.rhs, neighbor.c + neighbor.g);
                }
            }
            open.Remove(state);
            if (state.g != state.rhs)
            {
                state.k = CalculateKey(state);
                open.Enqueue(state);
            }
        }

        /// <summary>
        /// Settles states in key order until start is consistent and nothing queued could still
        /// lower its cost.
        /// </summary>
        private void ComputeShortestPath()
        {
            while (open.Count > 0 &&
                   (State.CompareKey(open.Peek().k, CalculateKey(start)) < 0 || start.rhs != start.g))
            {
                State state = open.Peek();
                (float, float) newKey = CalculateKey(state);
                if (State.CompareKey(state.k, newKey) < 0)
                {
                    // Queued under a key from an older start: queue it again under the current one.
                    open.Remove(state);
                    state.k = newKey;
                    open.Enqueue(state);
                }
                else if (state.g > state.rhs)
                {
                    state.g = state.rhs;
                    open.Dequeue();
                    foreach (State neighbor in state.neighbors)
                    {
                        UpdateVertex(neighbor);
                    }
                }
                else
                {
                    state.g = float.PositiveInfinity;
                    UpdateVertex(state);
                    foreach (State neighbor in state.neighbors)
                    {
                        UpdateVertex(neighbor);
                    }
                }
            }
        }
    }
}
