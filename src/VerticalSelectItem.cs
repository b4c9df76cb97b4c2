/*
 * List item with two child states, Over and UnOver, swapped on pointer enter and exit. Enter
 * tweens the LayoutElement's preferred height to 90 and the hovered background's x scale to 1.1
 * over 0.2 s. Exit tweens them back to 77 and 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class VerticalSelectItem : UIView, IPointerEnterHandler, IPointerExitHandler
{
    private GameObject Over;
    private GameObject UnOver;
    private Transform OverBackground;
    private Transform UnOverBackground;
    protected override void InitOnce()
    {
        Over = transform.Find("Over").gameObject;
        UnOver = transform.Find("UnOver").gameObject;
        OverBackground = transform.Find("Over/Background");
        UnOverBackground = transform.Find("UnOver/Background");

        base.InitOnce();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        UIAnimation.TweenMovePreferredHeight(GetComponent<LayoutElement>(), 90, 0.2f);
        UIAnimation.TweenMoveLocalScaleX(OverBackground, 1.1f, 0.2f);
        // UnOver's background is set to 1.1 at once, so when exit shows it, it starts wide and
        // tweens down to 1.
        SetOrdinalScaleX(UnOverBackground, 1.1f);
        UnOver.SetActive(false);
        Over.SetActive(true);
    }

    private void FixScale()
    {
        // Runs when the exit tween ends, setting OverBackground's x scale back to 1.
        SetOrdinalScaleX(OverBackground, 1);
    }

    private void SetOrdinalScaleX(Transform target, float value)
    {
        var overScale = target.localScale;
        overScale.x = value;
        target.localScale = overScale;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        UIAnimation.TweenMovePreferredHeight(GetComponent<LayoutElement>(), 77, 0.2f);
        UIAnimation.TweenMoveLocalScaleX(UnOverBackground, 1, 0.2f, FixScale);
        SetOrdinalScaleX(OverBackground, 1);
        Over.SetActive(false);
        UnOver.SetActive(true);
    }

    public void RevertItem()
    {
        // Passes null event data, which OnPointerExit never reads, so code can reset the item to
        // its unhovered look.
        OnPointerExit(null);
    }
}
