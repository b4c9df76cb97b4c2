/*
 * Shows the name, type, description and a list of detail rows for one trap config passed as
 * Datapacket. Init pushes the config into TrapBaseInfoVM and closes the detail views left from the
 * previous use. It then opens one TrapInfoDetailView per entry under InfoDetails, resets the
 * background position and forces a layout rebuild on a short timer. LateUpdate pushes the
 * background left whenever its right edge passes half the reference width, keeping the popup on
 * screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TrapInfoView : UIView
{
    [SerializeField] private Color detailTextColor;                 // 细节文本的颜色

    private Vector3 originScale;
    
    private TrapBaseInfoVM trapBaseInfoVM;                          //陷阱个体数据

    private RectTransform background;
    private Vector2 backgroundOriginPos;
    private Transform details;
    /// <summary>
    /// Owned by this view: each Init closes and forgets the previous rows before opening new ones,
    /// so repeated opens do not pile up rows.
    /// </summary>
    private List<UIView> detailViews = new List<UIView>();

    protected override void InitOnce()
    {
        trapBaseInfoVM = GetComponent<TrapBaseInfoVM>();

        originScale = transform.localScale;

        //基础信息绑定到对应的视图信息上

        BindTMPTextToValue("Background/Bottom/Text (TMP)-UpgradeText", I18NViewModel.GetText("TrapInfoView_UpgradeText"));

        BindTMPTextToValue("Background/Top/Text (TMP)-Name", trapBaseInfoVM.TrapName);

        BindTMPTextToValue("Background/Top/Text (TMP)-Type", trapBaseInfoVM.Type);

        BindTMPTextToValue("Background/Text (TMP)-Info", trapBaseInfoVM.TrapDescription);

        background = GetUIComponent<RectTransform>("Background");
        details = GetUIComponent<Transform>("Background/Bottom/InfoDetails");
        // Saved once so each Init can undo the sideways shift that LateUpdate applied during the
        // previous showing.
        backgroundOriginPos = background.anchoredPosition;
    }

    protected override IEnumerator ShowAnimation()
    {
        yield return UIAnimation.Scale(true, originScale, transform);
    }

    protected override IEnumerator HideAnimation()
    {
        yield return UIAnimation.Scale(false, originScale, transform);
    }

    protected override void Init()
    {
        var trapBase = (TrapinfoConfigBase)Datapacket;
        TSingleton<TrapInfoConfigManager>.Instance.GetConfig(trapBase.BaseInfo.NextLevelID);
        

        trapBaseInfoVM.UpdateInfo(trapBase);

        foreach (var detailView in detailViews)
        {
            TMonoSingleton<UIManager>.Instance.CloseView(detailView);
        }
        detailViews.Clear();
        foreach (var detailData in trapBase.detailInfoDatas)
        {
            detailViews.Add(TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.TrapInfoDetailView,
                details, (detailData, detailTextColor)));
        }

        background.anchoredPosition = backgroundOriginPos;
        // The rebuild is deferred by a 0.005 s timer so it runs after the rows opened above.
        TMonoSingleton<TimeManager>.Instance.AddTimer(0.005f, dt =>
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(background);
        });
    }

    private void SetDetail(TrapInfoDetailView detail, int current, int next)
    {
        if (current + next == 0)
        {
            detail.gameObject.SetActive(false);
            return;
        }
        detail.gameObject.SetActive(true);
    }
    private void LateUpdate()
    {
        var canvasRect = TMonoSingleton<UIManager>.Instance.GetReferenceResolution(UIViewType.InfoPanel);
        var corners = new Vector3[4];
        background.GetWorldCorners(corners);
        // Compares the top-right corner's world x with half the reference width. A width of 1920
        // and a corner at 1010 gives an offset of 50, which moves the background 50 left. A zero
        // or negative offset leaves it alone.
        var offset = corners[2].x - canvasRect.x / 2;
        if(offset > 0)
        {
            var pos = background.anchoredPosition;
            pos = new Vector2(pos.x - offset, pos.y);
            background.anchoredPosition = pos;
        }
    }
}
