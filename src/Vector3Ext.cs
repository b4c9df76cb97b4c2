using UnityEngine;

/// <summary>
/// Positions that miss the map come back as Vector3.negativeInfinity, which IsValid refuses.
/// </summary>
public static class Vector3Ext
{
    /// <summary>
    /// 水平面上的四个斜方向，分量为 ±1，乘以半格长即得格子的四个角
    /// </summary>
    public static readonly Vector3 forward_left = new Vector3(-1, 0, 1);
    public static readonly Vector3 forward_right = new Vector3(1, 0, 1);
    public static readonly Vector3 back_left = new Vector3(-1, 0, -1);
    public static readonly Vector3 back_right = new Vector3(1, 0, -1);

    /// <summary>
    /// 位置是否有效（没有无穷大或非数的分量）
    /// </summary>
    public static bool IsValid(this Vector3 position)
    {
        return float.IsFinite(position.x) && float.IsFinite(position.y) && float.IsFinite(position.z);
    }

    /// <summary>
    /// 逐分量相除
    /// </summary>
    public static Vector3 Divide(this Vector3 a, Vector3 b)
    {
        return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }
}
