/*
 * Returns 0 for equal values or the same reference. Defers to Comparer<T>.Default when either side
 * is null or both are the same IComparable type, and otherwise returns 1 whatever the argument
 * order.
 */
using System.Collections.Generic;
public class DefaultComparer<T> : IComparer<T>
{
    public int Compare(T x, T y)
    {
        if (ReferenceEquals(x, y) || EqualityComparer<T>.Default.Equals(x, y)) { return 0; }
        if (x == null || y == null || x is System.IComparable && x.GetType() == y.GetType()) { return Comparer<T>.Default.Compare(x, y); }
        return 1;
    }
}
