/*
 * Runs a two-sided dialogue box, with a left and a right container, on top of AVGDialogVM.
 * InitOnce collapses both containers and binds their texts to the view model. Init stores the
 * dialog ID and then waits for the MaskEnd UI event before starting. From then on the view model
 * is always handed BackShowContainer as the callback that takes a side index and an avatar and
 * slides that side in. Next slides the current side out, collapses both sides, and asks the view
 * model for the next line. When the view model has none left, it closes the view and calls
 * ResumeBack.
 */
using System.Collections;
using EasyTweener;
using UnityEngine;
using UnityEngine.UI;

public class AVGDialogView : UIView
{

    private AVGDialogVM avgDialogVM;
    /// <summary>
    /// Index 0 is the left container and 1 the right; the side index given to BackShowContainer
    /// selects one of them directly.
    /// </summary>
    private Transform[] Containers = new Transform[2];
    private int DialogID;
    private Vector3 RecordPosition;

    private float openDuration = 0.1f;
    private float closeDuration = 0.1f;

    /// <summary>
    /// Side that was shown last; Next uses it both to pick the container to close and to choose
    /// which way it leaves.
    /// </summary>
    private int presentIndex;
    protected override void InitOnce()
    {
        Containers[0] = transform.Find("ContainerL");
        Containers[1] = transform.Find("ContainerR");

        RecordPosition = Containers[0].localPosition;

        foreach (var item in Containers)
        {
            // Scaling only x to 0 hides the box while keeping its height, so the open tween
            // appears to grow it sideways from nothing.
            item.localScale = new(0, 1, 1);
        }

        avgDialogVM = GetComponent<AVGDialogVM>();
        BindTMPTextToValue("ContainerL/TextBG/Text (TMP)", avgDialogVM.ContentL);
        BindTMPTextToValue("ContainerR/TextBG/Text (TMP)", avgDialogVM.ContentR);
        BindTMPTextToValue("Name", avgDialogVM.Name);
        
        BindEventToButton("Commit", Next);
        // Lets a language change during the dialogue re-render the current line through
        // UpdateI18N4AVG.
        TSingleton<DataArchive>.Instance.Language.OnValueChanged(UpdateI18N4AVG);
        base.InitOnce();
    }

    protected override void Init()
    {
        // Datapacket carries the dialog ID for this opening of the view; it is read on every Init,
        // not only once.
        DialogID = (int)Datapacket;

        avgDialogVM.LanguageIndex = (int)TSingleton<DataArchive>.Instance.Language.Value;
        // Nothing is shown yet; the dialogue starts only when the MaskEnd event is raised.
        TSingleton<EventManager>.Instance.AddEventListener(UIEvent.MaskEnd, showAVG);
        base.Init();
    }

    private void showAVG()
    {
        avgDialogVM.InitActDialog(DialogID, BackShowContainer);
        // Unregistering after the first firing keeps a later MaskEnd from starting the same
        // dialogue again.
        TSingleton<EventManager>.Instance.RemoveEvent(UIEvent.MaskEnd);
    }
    /// <summary>
    /// Records the side, swaps in the avatar, and tweens the container to its local origin and full
    /// scale over openDuration. Unscaled time lets the tween play while game time is paused or
    /// slowed.
    /// </summary>
    void BackShowContainer(int index, Sprite avator)
    {
        presentIndex = index;
        Transform presentContainer = Containers[index];

        presentContainer.Find("Avator").GetComponent<Image>().sprite = avator;
        presentContainer.DoLocalTranslate(new(0, 0, 0), openDuration, TweenMode.Custom, () => { })
                .SetCustomCurve("Resilience").SetIsUnscaleTime(true);
        presentContainer.DoScale(new(1, 1, 1), openDuration, TweenMode.Custom, () => { }).SetCustomCurve("Resilience").SetIsUnscaleTime(true);
    }

    void UpdateI18N4AVG(Language oldValue, Language newValue)
    {
        avgDialogVM.LanguageIndex = (int)newValue;
        // Passes the same callback so the line already on screen is shown again in the new
        // language.
        avgDialogVM.UpdateLanguage(BackShowContainer);
        
    }
    

    void Next()
    {
        float width = Camera.main.pixelWidth;
        // x = (2·index − 1)·width, so the left box (index 0) leaves to −width and the right box
        // (index 1) to +width; with width 1920 these are −1920 and 1920.
        Vector3 closePos = new Vector3((2 * presentIndex * width) - width, 0, 0);

        Containers[presentIndex].DoLocalTranslate(closePos, closeDuration, TweenMode.Custom, () =>
        {
            // Collapsing both sides after the exit means the next line's box always grows in from
            // zero width, whichever side it uses.
            foreach (var item in Containers)
            {
                item.localScale = new(0, 1, 1);
            }

            // A false result from the view model ends the dialogue: the view closes and ResumeBack
            // is called.
            if (!avgDialogVM.Next(BackShowContainer))
            {
                TMonoSingleton<UIManager>.Instance.CloseView(this);
                avgDialogVM.ResumeBack();
            }
        }).SetCustomCurve("Resilience").SetIsUnscaleTime(true);
    }

    protected override void Refresh()
    {
        base.Refresh();
    }
    protected override IEnumerator ShowAnimation()
    {
        return base.ShowAnimation();
    }

    protected override IEnumerator HideAnimation()
    {
        return base.HideAnimation();
    }
}
