using UnityEngine;

public static class TransformExt
{
    /// <summary>
    /// Sets the world position's y, keeping x and z.
    /// </summary>
    public static void SetPositionY(this Transform transform, float y)
    {
        Vector3 position = transform.position;
        position.y = y;
        transform.position = position;
    }

    /// <summary>
    /// Sets the anchored position's x, keeping y.
    /// </summary>
    public static void SetAnchoredPositionX(this RectTransform rectTransform, float x)
    {
        Vector2 position = rectTransform.anchoredPosition;
        position.x = x;
        rectTransform.anchoredPosition = position;
    }
}
