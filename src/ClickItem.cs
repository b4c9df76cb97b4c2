/*
 * A click released over this object's collider moves it to the first place among its parent's
 * children; root objects stay put.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Collider2D))]
public class ClickItem : MonoBehaviour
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
        transform.SetAsFirstSibling();
    }
}
