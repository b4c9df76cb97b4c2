using System.Collections.Generic;
public class DefaultComparer<T> : IComparer<T>
{
    public int Compare(T x, T y)
    {
        if (!ReferenceEquals(x, y)) { return 1; }
        return 0;
    }
}
