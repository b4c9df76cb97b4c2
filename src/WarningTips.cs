/*
 * Shows the warning text it was opened with, then closes itself on the next refresh and floats
 * upward as it hides.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class WarningTips : UIView
{
    WarningVM warningVM;
    CanvasGroup group;
    bool isInit = false;

    protected override void InitOnce()
    {
        warningVM = GetComponent<WarningVM>();
        BindTextToValue("Text", warningVM.WarningText, null);

        group = GetUIComponent<CanvasGroup>("");
    }

    protected override void Init()
    {
        warningVM.WarningText.Value = (string)Datapacket;
        isInit = true;
    }

    /// <summary>
    /// Alpha goes back to 1 because the hide animation is given this same CanvasGroup.
    /// </summary>
    protected override IEnumerator  ShowAnimation()
    {
        group.alpha = 1;
        return base.ShowAnimation();
    }

    protected override IEnumerator HideAnimation()
    {
        yield return UIAnimation.FloatOut(transform, group, Vector3.up, 1.5f, 150);
    }

    protected override void Refresh()
    {
        // The flag makes the close happen once after each Init.
        if (isInit)
        {
            UIManager.Instance.CloseView(this, null);
            isInit = false;
        }
    }
}
