/*
 * Plain ascending order returning -1, 0 or 1.
 */
using System.Collections.Generic;
public class IntComparer : IComparer<int>
{
    public int Compare(int x, int y)
    {
        if (x < y)
        {
            return -1;
        }
        else if (x == y)
        {
            return 0;
        }
        return 1;
    }
}
