using UnityEngine;

/// <summary>
/// Grid indices are never negative, so a negative coordinate marks "no index".
/// </summary>
public static class Vector2IntExt
{
    /// <summary>
    /// 无效索引，与旧代码中的 Vector2Int.one * -1 相同
    /// </summary>
    public static readonly Vector2Int Null = new Vector2Int(-1, -1);

    /// <summary>
    /// 索引是否有效（两个分量都不为负）
    /// </summary>
    public static bool IsValid(this Vector2Int index)
    {
        return index.x >= 0 && index.y >= 0;
    }
}
