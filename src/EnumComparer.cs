/*
 * Orders enum values by a string comparison of their names, not their underlying numbers.
 */
using System.Collections.Generic;
public class EnumComparer<T> : IComparer<T>
{
    public int Compare(T x, T y)
    {
        return x.ToString().CompareTo(y.ToString());
    }
}
