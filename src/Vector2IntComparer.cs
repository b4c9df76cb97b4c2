/*
 * Orders by x, then by y when x ties, in ascending integer order.
 */
using System.Collections.Generic;
using UnityEngine;
public class Vector2IntComparer : IComparer<Vector2Int>
{
    public int Compare(Vector2Int x, Vector2Int y)
    {
        if (x.x == y.x && x.y == y.y)
        {
            return 0;
        }
        int c = x.x.CompareTo(y.x);
        return c != 0 ? c : x.y.CompareTo(y.y);
    }
}
