using UnityEngine;

/// <summary>
/// Something a trap can shift sideways.
/// </summary>
public interface IShifted
{
    void Shifted(Vector3 direction, float offset, TrapBase trap);
}
