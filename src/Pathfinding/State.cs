/*
 * Holds one grid cell's search values: g, rhs, a cost c, and a two-part key k that orders cells.
 * Reset sets g and rhs to infinity and sets c to NaN.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding {
    public class State: IComparable, ICloneable {
        public float g;
        public float rhs;
        public float c;
        public (float, float) k; // k_1,  k_2;

        public Vector2Int MapPos { get; private set; }
        public List<State> neighbors;

        private State() { }

        public State(Vector2Int mapPos)
        {
            MapPos = mapPos;
            Reset();
        }

        public void Reset()
        {
            g = rhs = float.PositiveInfinity;
            c = float.NaN;
        }

        public int CompareTo(object obj)
        {
            State other = obj as State;
            return CompareKey(this.k, other.k);
        }

        /// <summary>
        /// Orders keys by the first item, then by the second. For example, (3,1) &lt; (3,2) &lt;
        /// (4,0). A NaN in either item fails every test, so the method returns 0.
        /// </summary>
        public static int CompareKey((float, float) k1, (float, float) k2)
        {
            if (k1.Item1 < k2.Item1) return -1;
            else if (k1.Item1 > k2.Item1) return 1;
            else if (k1.Item2 < k2.Item2) return -1;
            else if (k1.Item2 > k2.Item2) return 1;
            return 0;
        }

        /// <summary>
        /// Copies the values and MapPos, but not the neighbors list, which stays null on the clone.
        /// </summary>
        public object Clone() => new State
        {
            g = this.g,
            rhs = this.rhs,
            c = this.c,
            k = (k.Item1, k.Item2),
            MapPos = this.MapPos
        };
    }
}
