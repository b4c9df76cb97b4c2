/*
 * Popup describing a trap's next level. Init looks up the config at BaseInfo.NextLevelID and shows
 * its name and description through TrapBaseInfoVM. It then closes the rows from the previous use
 * and opens one TrapInfoDetailView per detail entry of the passed config under BaseInfo. After
 * 0.02 s it rebuilds the layout of BaseInfo and then Background.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TrapUpgradeInfoView : UIView
{
    [SerializeField] private Color detailTextColor;                 // 细节文本的颜色

    /// <summary>
    /// Owned by this view and cleared on each Init so rows do not accumulate across opens.
    /// </summary>
    private List<UIView> detailViews = new List<UIView>();
    private TrapBaseInfoVM trapBaseInfoVM;                          // 陷阱个体视图模型的引用
    private RectTransform background;
    private RectTransform baseInfo;
    private RectTransform specialInfo;

    protected override void InitOnce()
    {
        trapBaseInfoVM = GetComponent<TrapBaseInfoVM>();
        BindTMPTextToValue("Background/Text (TMP)-Name", trapBaseInfoVM.TrapName);
        BindTMPTextToValue("Background/Text (TMP)-Info", trapBaseInfoVM.TrapDescription);

        background = GetUIComponent<RectTransform>("Background");
        baseInfo = GetUIComponent<RectTransform>("Background/BaseInfo");
        specialInfo = GetUIComponent<RectTransform>("Background/SpecialInfo");
    }

    protected override void Init()
    {
        var trapBase = (TrapinfoConfigBase)Datapacket;
        var nextLevel = TSingleton<TrapInfoConfigManager>.Instance.GetConfig(trapBase.BaseInfo.NextLevelID);
        

        trapBaseInfoVM.UpdateInfo(nextLevel);

        foreach (var detailView in detailViews)
        {
            TMonoSingleton<UIManager>.Instance.CloseView(detailView);
        }
        detailViews.Clear();
        foreach (var detailData in trapBase.detailInfoDatas)
        {
            detailViews.Add(TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.TrapInfoDetailView,
                baseInfo, (detailData, detailTextColor)));
        }
        TMonoSingleton<TimeManager>.Instance.AddTimer(0.02f, (dt) =>
        {
            // Inner container first, so the outer background is sized around its updated height.
            LayoutRebuilder.ForceRebuildLayoutImmediate(baseInfo);
            LayoutRebuilder.ForceRebuildLayoutImmediate(background);
        });
    }
}
