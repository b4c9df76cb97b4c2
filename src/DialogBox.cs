/*
 * Speech bubble that tracks a 3D target with an offset. It shows text looked up by dialog ID,
 * scales in and out, and closes itself once its duration has run out.
 */
using System.Collections;
using UnityEngine;

public class DialogBox : Track3DObjectView
{
    private DialogBoxVM dialogBoxVM;
    private Vector3 originScale;
    /// <summary>
    /// Packet expected in Datapacket; duration is in seconds and defaults to 5.
    /// </summary>
    public class Package
    {
        public Transform target;
        public string dialogID;
        public float duration = 5;
        public Vector3 offset = Vector3.zero;
    }
    private float autoCloseTimer;
    protected override void InitOnce()
    {
        dialogBoxVM = GetComponent<DialogBoxVM>();
        BindTMPTextToValue("Background/Text (TMP)", dialogBoxVM.Dialog);
        // Captured once so both animations treat it as the full size, even when the view is
        // reopened mid-animation.
        originScale = transform.localScale;
    }

    protected override void Init()
    {
        var package = (Package)Datapacket;
        target = package.target;
        offset = package.offset;
        dialogBoxVM.UpdateText(package.dialogID);
        autoCloseTimer = package.duration;
    }

    protected override IEnumerator ShowAnimation()
    {
        yield return UIAnimation.Scale(true, originScale, transform);
    }

    protected override IEnumerator HideAnimation()
    {
        yield return UIAnimation.Scale(false, originScale, transform);
    }

    protected override void Refresh()
    {
        base.Refresh();
        // Counts down in unscaled time, so pausing or speeding up the game does not change how
        // long the bubble stays.
        autoCloseTimer -= Time.unscaledDeltaTime;
        if (autoCloseTimer <= 0)
        {
            TMonoSingleton<UIManager>.Instance.CloseView(this);
        }
    }
}
