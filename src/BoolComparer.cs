/*
 * Orders false before true.
 */
using System.Collections.Generic;
public class BoolComparer : IComparer<bool>
{
    public int Compare(bool x, bool y)
    {
        if (x != y)
        {
            return x ? 1 : -1;
        }
        return 0;
    }
}
