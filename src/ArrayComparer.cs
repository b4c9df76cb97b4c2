/*
 * Orders arrays with null first, then by length, then element by element, returning the first
 * nonzero result. Elements are compared with the factory's comparer for object, which is a
 * DefaultComparer because object matches none of the factory's specific types.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 数组比较器
/// 依次判定等于
/// </summary>
public class ArrayComparer : IComparer<Array>
{
    public int Compare(Array x, Array y)
    {
        Array a = x as Array;
        Array b = y as Array;
        if (a == null && b == null)
        { return 0; }

        if (a == null && b != null)
        {
            return -1;
        }
        if (a != null && b == null)
        {
            return 1;
        }
        if (a.Length < b.Length)
        {
            return -1;
        }
        else if (a.Length > b.Length)
        {
            return 1;
        }

        IComparer<object> comparer = null;
        for (int i = 0; i < a.Length; i++)
        {
            if (comparer == null)
            {
                comparer = ComparerFactory.GetComparer<object>();
            }
            int result = comparer.Compare(a.GetValue(i), b.GetValue(i));
            if (result != 0)
            {
                return result;
            }
        }
        return 0;
    }
}
