/*
 * Restricts UI raycast hits to the shape of an attached 2D collider: the screen point is projected
 * onto the element's rectangle plane, and it counts as a hit only if that world point also lies
 * inside the collider.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 用于UI射线检测的Collider2d碰撞体挂载组件, 挂载了该UI才可以通过collider2d确定是否能交互
/// </summary>
[RequireComponent(typeof(RectTransform), typeof(Collider2D))]
public class Collider2DRaycastFilter : MonoBehaviour, ICanvasRaycastFilter
{
    private Collider2D myCollider;
    private RectTransform rectTransform;

    void Awake()
    {
        // 获取UI元素上的Collider2D组件
        myCollider = GetComponent<Collider2D>();
        rectTransform = GetComponent<RectTransform>();
    }

    public bool IsRaycastLocationValid(Vector2 screenPos, Camera eventCamera)
    {
        Vector3 worldPoint = Vector3.zero;
        // If the screen point cannot be projected onto the rectangle's plane, the location is
        // rejected without testing the collider.
        var isHit = RectTransformUtility.ScreenPointToWorldPointInRectangle(
            rectTransform,
            screenPos,
            eventCamera,
            out worldPoint
        );

        // 检测世界坐标点是否在Collider2D的范围内
        if (isHit)
        {
            isHit = myCollider.OverlapPoint(worldPoint);
        }

        return isHit;
    }
}
