/*
 * A click released over this object's collider makes it its parent's last child, which a Canvas
 * draws above its siblings; root objects stay put.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Collider2D))]
public class ClickableItem : MonoBehaviour
{
    private void OnMouseUpAsButton()
    {
        Display2Top();
    }

    private void Display2Top()
    {
        if (transform.parent == null)
        {
            return;
        }
        transform.SetAsLastSibling();
    }
}
