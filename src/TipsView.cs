/*
 * Tooltip with a localized name and detail: Init takes a (nameID, descriptionID) tuple from
 * Datapacket and updates TipsVM, and the panel scales in and out around the scale recorded in
 * InitOnce.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TipsView : UIView
{
    TipsVM tipsVM;

    RectTransform root;

    Vector3 originScale;

    protected override void InitOnce()
    {
        tipsVM = GetComponent<TipsVM>();

        BindTMPTextToValue("Background/Text (TMP)-Name", tipsVM.TipsName);
        BindTMPTextToValue("Background/Text (TMP)-Info", tipsVM.TipsDetail);

        root = GetUIComponent<RectTransform>("Background");

        originScale = transform.localScale;
    }
	
    protected override void Init()
    {
        (string nameID, string descriptionID) = ((string, string))Datapacket;

        tipsVM.UpdateTips(nameID,descriptionID);

        // The background rebuild runs through a 0.01-second timer, so it happens after Init
        // returns rather than during it.
        TMonoSingleton<TimeManager>.Instance.AddTimer(0.01f, (dt) => { LayoutRebuilder.ForceRebuildLayoutImmediate(root); }, 0); 
    }

    protected override IEnumerator ShowAnimation()
    {
        yield return UIAnimation.Scale(true, originScale, transform);
    }

    protected override IEnumerator HideAnimation()
    {
        yield return UIAnimation.Scale(false, originScale, transform);
    }
}
