using UnityEngine;

/// <summary>
/// Something that can be thrown from one point to another.
/// </summary>
public interface IThrowable
{
    void Throw(Vector3 startPos, Vector3 endPos);
}
