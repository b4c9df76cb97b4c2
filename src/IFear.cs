using UnityEngine;

/// <summary>
/// Something that can be frightened away from a cell.
/// </summary>
public interface IFear
{
    void Fear(int duration, float buffTime, float decelerationRate, Vector2Int pose);

    Vector2Int SetTargetPoint();
}
