/*
 * Flag-style membership tests: each value is converted to int and ANDed with the source, and a
 * value counts as present when the two share any bit.
 */
using UnityEngine;
using System;

public static class EnumExt
{
    /// <summary>
    /// 包含单个值
    /// </summary>
    public static bool Contains<T>(this T source, T value) where T : System.Enum
    {
        return (Convert.ToInt32(source) & Convert.ToInt32(value)) != 0;
    }
    /// <summary>
    /// 包含多个值
    /// </summary>
    public static bool ContainsAll<T>(this T source, params T[] values) where T : System.Enum
    {
        foreach (var value in values)
        {
            // A value needs only one overlapping bit to pass, so source 6 (0b110) with value 3
            // (0b011) gives 2 and passes.
            if ((Convert.ToInt32(source) & Convert.ToInt32(value)) == 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 任意包含
    /// </summary>
    public static bool ContainsAny<T>(this T source, params T[] values) where T : System.Enum
    {
        // An empty values list counts as a match, and ContainsAll also returns true for an empty
        // list.
        if (values.Length == 0) return true;
        foreach (var value in values)
        {
            if ((Convert.ToInt32(source) & Convert.ToInt32(value)) != 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 任意包含
    /// </summary>
    public static bool ContainsAny(this int source, params int[] values)
    {
        if (values.Length == 0) return true;
        foreach (var value in values)
        {
            if ((source & value) != 0)
            {
                return true;
            }
        }

        return false;
    }

}
