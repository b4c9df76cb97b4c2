using UnityEngine;

/// <summary>
/// Something a trap can shoot away.
/// </summary>
public interface IShoot
{
    void Shoot(TrapBase trap, Vector3 dir, float offset, float damage, float distance, float velocity);
}
