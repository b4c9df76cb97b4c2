using UnityEngine;

/// <summary>
/// Something that can be squashed for a while.
/// </summary>
public interface IDeformedable
{
    void Deform(Vector3 scale, float duration);
}
