/*
 * Extension that reports whether all four quaternion components are exactly zero, with no
 * tolerance.
 */
using UnityEngine;

public static class QuaternionExt
{
    /// <summary>
    /// 判断四元数是否为0
    /// </summary>
    public static bool IsEqualZero(this Quaternion qua)
    {
        if (qua.x == 0 && qua.y == 0 && qua.z == 0 && qua.w == 0)
            return true;
        return false;
    }
}
