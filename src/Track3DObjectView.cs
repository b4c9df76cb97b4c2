using UnityEngine;

/// <summary>
/// A view that follows an object in the world: each refresh places it over the screen point of
/// target.position + offset, seen by the main camera and taken into its parent's rect through the
/// UI camera. Subclasses set target (and offset) in Init and call base.Refresh.
/// </summary>
public abstract class Track3DObjectView : UIView
{
    /// <summary>
    /// 跟随的物体
    /// </summary>
    protected Transform target;

    /// <summary>
    /// 相对跟随物体的世界坐标偏移
    /// </summary>
    protected Vector3 offset;

    protected override void Refresh()
    {
        // A target that is gone leaves the view where it was; ComboView closes itself after this.
        if (target == null)
            return;

        Vector3 screenPoint = Camera.main.WorldToScreenPoint(target.position + offset);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, screenPoint, TMonoSingleton<UIManager>.Instance.UICamera, out Vector2 localPoint);
        transform.localPosition = localPoint;
    }
}
