/*
 * The x < y test runs before the 1e-5 tolerance, so Compare(1f, 1.000001f) is -1 while
 * Compare(1.000001f, 1f) is 0.
 */
using System.Collections.Generic;
public class FloatComparer : IComparer<float>
{
    public int Compare(float x, float y)
    {
        if (x < y)
        {
            return -1;
        }
        else if (abs(x - y) < 1e-05f)
        {
            return 0;
        }
        return 1;
    }

    private float abs(float f)
    {
        return f < 0 ? -f : f;
    }
}
