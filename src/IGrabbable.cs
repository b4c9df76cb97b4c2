using UnityEngine;

/// <summary>
/// Something a grapple can grab.
/// </summary>
public interface IGrabbable
{
    bool Grabbed(Transform grappleTransform);

    void Released();
}
