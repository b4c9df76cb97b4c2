/*
 * Orders by x, then y, then z. The exact Equals check returns 0 early only for identical
 * components.
 */
using System.Collections.Generic;
using UnityEngine;
public class Vector3Comparer : IComparer<Vector3>
{
    public int Compare(Vector3 x, Vector3 y)
    {
        if (x.Equals(y))
        {
            return 0;
        }
        int c = x.x.CompareTo(y.x);
        if (c != 0)
        {
            return c;
        }
        c = x.y.CompareTo(y.y);
        if (c != 0)
        {
            return c;
        }
        return x.z.CompareTo(y.z);
    }
}
