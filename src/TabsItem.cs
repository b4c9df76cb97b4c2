/*
 * A two-tab header that shows one of two sibling pages and slides a selection marker and a mask
 * window to the chosen tab. Init always starts on the left tab.
 */
using UnityEngine.UI;

public class TabsItem : UIView
{
    private Button Left;
    private Button Right;

    private PageItem Page1;
    private PageItem Page2;

    private Image SelectItem;
    private Image MaskItem;
    private Image MoveRoot;
    private int SwitchInt = 0;


    protected override void InitOnce()
    {
        Left = transform.Find("SelectBasic/Text").GetComponent<Button>();
        Right = transform.Find("SelectAudio/Text").GetComponent<Button>();
        // The pages are siblings looked up under the parent, not children of this object.
        Page1 = transform.parent.Find("Page1").GetComponent<PageItem>();
        Page2 = transform.parent.Find("Page2").GetComponent<PageItem>();
        SelectItem = transform.Find("Selecting(-105, 105)").GetComponent<Image>();
        MaskItem = transform.Find("Mask").GetComponent<Image>();
        MoveRoot = transform.Find("Mask/MoveRoot").GetComponent<Image>();


        Left.onClick.AddListener(OnClickLeft);
        Right.onClick.AddListener(OnClickRight);

        base.InitOnce();
    }

    protected override void Init()
    {
        OnClickLeft();
        base.Init();
    }

    public void OnClickLeft()
    {
        // SwitchInt only passes a direction to MoveSelect, -1 for left and 1 for right.
        SwitchInt = -1;
        Page1.PageShow();
        Page2.PageHide();
        MoveSelect();
    }

    public void OnClickRight()
    {
        SwitchInt = 1;
        Page1.PageHide();
        Page2.PageShow();
        MoveSelect();
    }

    public void OnClose()
    {
        // OnClose hides both pages but still returns the marker to the left position.
        SwitchInt = -1;
        Page1.PageHide();
        Page2.PageHide();
        MoveSelect();
    }

    private void MoveSelect()
    {
        // On the left, SelectItem and MaskItem go to x -105 and MoveRoot to x 0. On the right they
        // go to 105, 105 and -210. MoveRoot sits inside Mask, so their sum stays -105 and its
        // content holds still while the mask window slides.
        UIAnimation.TweenMoveLocalPosition(SelectItem.transform, new UnityEngine.Vector3( SwitchInt * 105, -40.5f, 0f), 0.5f);
        UIAnimation.TweenMoveLocalPosition(MaskItem.transform, new UnityEngine.Vector3(SwitchInt * 105, -11f, 0f), 0.5f);
        UIAnimation.TweenMoveLocalPosition(MoveRoot.transform, new UnityEngine.Vector3(-SwitchInt * 105 - 105, 0, 0f), 0.5f);
        // SwitchInt is reset after each move, and every caller sets it again before calling.
        SwitchInt = 0;
    }


}
