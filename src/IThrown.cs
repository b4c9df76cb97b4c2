using UnityEngine;

/// <summary>
/// Something a trap can throw.
/// </summary>
public interface IThrown
{
    void Thrown(Vector3 origin, Vector3 displacement, float angle, TrapBase trap);
}
