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
        return 1;
    }
}
