using UnityEngine;

/// <summary>
/// Something that can be sent back to a cell.
/// </summary>
public interface IBackPoint
{
    void BackPoint(Vector2Int target, float backTime = -1);
}
