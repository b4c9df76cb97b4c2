/*
 * Null sorts before any string; two non-null strings use string.CompareTo, which is
 * culture-sensitive.
 */
using System.Collections.Generic;
public class StringComparer : IComparer<string>
{
    public int Compare(string x, string y)
    {
        if (x == null && y == null)
        {
            return 0;
        }
        else if (x == null || y == null)
        {
            return x == null ? -1 : 1;
        }
        else { return x.CompareTo(y); }
    }
}
