/// <summary>
/// A page that slides in and out horizontally. InitOnce sets its hidden x to the canvas pixel width
/// plus the item's own width, negated when Left is set, and places the page there. For example, a
/// 1920 canvas and a 400-wide item give 2320, or -2320. PageShow and PageHide tween to x 0 or to
/// that hidden x, both at y -70, over 0.5 seconds.
/// </summary>
public class PageItem : UIView
{
    [UnityEngine.SerializeField]
    private bool Left = false;

    private UnityEngine.UI.Image background;

    private float parentWidth;
    private float selfWidth;

    private float hidePosition;

    protected override void InitOnce()
    {
        var background_ = transform.parent.Find("Image-Background");
        background = background_.GetComponent<UnityEngine.UI.Image>();
        parentWidth = background.canvas.pixelRect.width;
        var item_ = transform.GetComponent<UnityEngine.RectTransform>();
        selfWidth = item_.sizeDelta.x;

        hidePosition = parentWidth + selfWidth;

        if (Left)
        {
            hidePosition *= -1;
        }
        transform.localPosition = new UnityEngine.Vector3(hidePosition, 0, 0);
        base.InitOnce();
    }

    public void PageHide()
    {
        UIAnimation.TweenMoveLocalPosition(transform, new UnityEngine.Vector3(hidePosition, -70, 0), 0.5f, "ResilienceLite");
    }

    public void PageShow()
    {
        UIAnimation.TweenMoveLocalPosition(transform, new UnityEngine.Vector3(0, -70, 0), 0.5f, "ResilienceLite");
    }
}
