using UnityEngine;

/// <summary>
/// Something a trap can push.
/// </summary>
public interface IPushed
{
    void Pushed(Vector3 direction, float offset, TrapBase trap);
}
