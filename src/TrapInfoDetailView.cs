/*
 * Shows one trap stat line: an icon, a type label and level 1 and level 2 values, with the text
 * and the data image all tinted by the view-model's TextColor. Init unpacks the packet, updates
 * the view-model and then rebuilds the data row's layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrapInfoDetailView : UIView
{
    TrapInfoDetailVM trapInfoDetailVM;
    private RectTransform infoRoot;
    protected override void InitOnce()
    {
        trapInfoDetailVM = this.GetComponent<TrapInfoDetailVM>();
        BindImageToValue("Image-InfoIcon", trapInfoDetailVM.Icon);
        BindTMPTextToValue("Group/Text (TMP)-TrapInfoType", trapInfoDetailVM.InfoText);
        BindTMPTextToValue("Group/Datas/Text (TMP)-Level1", trapInfoDetailVM.LV1Data);
        BindTMPTextToValue("Group/Datas/Text (TMP)-Level2", trapInfoDetailVM.LV2Data);
        /// 绑定颜色
        BindTMPTextColorToValue("Group/Text (TMP)-TrapInfoType", trapInfoDetailVM.TextColor);
        BindTMPTextColorToValue("Group/Datas/Text (TMP)-Level1", trapInfoDetailVM.TextColor);
        BindTMPTextColorToValue("Group/Datas/Text (TMP)-Level2", trapInfoDetailVM.TextColor);
        BindImageColorToValue("Group/Datas/Image", trapInfoDetailVM.TextColor);

        infoRoot = GetUIComponent<RectTransform>("Group/Datas");
    }
    protected override void Init()
    {
        // The packet must be exactly a (TrapDetailInfoData, Color) tuple, or the unboxing cast
        // throws.
        var nData = ((TrapDetailInfoData, Color))Datapacket;
        trapInfoDetailVM.UpdateInfo(nData.Item1, true, nData.Item2);
        
        // The Datas layout is rebuilt 0.01s later on a timer, after the new text values have been
        // applied.
        TMonoSingleton<TimeManager>.Instance.AddTimer(0.01f, dt =>
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(infoRoot);
        });
    }
}
