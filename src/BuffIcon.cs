/*
 * Shows one buff as an icon with either a compact value badge or an expanded detail line, and
 * opens a tooltip while the pointer is over it. InitOnce binds the view-model's icon, value string
 * and detail text to child widgets. Init loads the icon from the string packet, and UpdateInfo
 * switches between the two layouts. The open tooltip is kept in tipsView so that pointer exit or
 * Clear can close it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuffIcon : UIView, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Colour written as an RGB hex tag around the signed percentage in the detail text.
    /// </summary>
    [SerializeField] private Color buffValueColor;
    private float buffValueRec;
    private UIView tipsView;
    private BuffIconVM buffIconVM;
    private RectTransform root;
    private GameObject detail;

    protected override void InitOnce()
    {
        buffIconVM = GetComponent<BuffIconVM>();
        BindImageToValue("Image-Icon", buffIconVM.Icon);
        BindTMPTextToValue("Image/Text (TMP)", buffIconVM.BuffValueStr);
        BindTMPTextToValue("Text (TMP)", buffIconVM.BuffDetail);
        root = GetUIComponent<RectTransform>("Image");
        detail = GetUIComponent<GameObject>("Text (TMP)");
    }

    protected override void Init()
    {
        buffIconVM.UpdateIcon((string)Datapacket);
    }

    protected override void Clear()
    {
        base.Clear();
        CloseTips();
        buffValueRec = 0;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        ShowTips();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        CloseTips();
    }

    public void UpdateInfo(float value, bool showDetail)
    {
        // An unchanged value returns before anything else, so a call that only changes showDetail
        // does nothing; after Clear the record is 0, so a first update with value 0 is skipped
        // too.
        if (buffValueRec == value) return;
        root.gameObject.SetActive(!showDetail);
        detail.SetActive(showDetail);
        buffValueRec = value;
        if (!showDetail)
        {
            buffIconVM.UpdataValue(buffValueRec);
            // The layout rebuild runs 0.01s later on a timer, after the new value string has been
            // pushed.
            TMonoSingleton<TimeManager>.Instance.AddTimer(0.01f, dt =>
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(root);
            });
        }
        else
        {
            var detailText = I18NViewModel.GetText($"GamingPanel_LevelBuff_{buffIconVM.BuffType}_Detail").Value;
            // For value 5 this appends "+5%" and for -3 appends "-3%", each wrapped in a color
            // tag, after the localized detail text in Item1.
            detailText.Item1 =
                $"{detailText.Item1} <color=#{ColorUtility.ToHtmlStringRGB(buffValueColor)}>{string.Format("{0}{1}%", buffValueRec > 0 ? "+" : "", buffValueRec)}</color>";
            buffIconVM.BuffDetail.Value = detailText;
        }
    }

    private void ShowTips()
    {
        var title = $"GamingPanel_LevelBuff_{buffIconVM.BuffType}";
        var content = $"GamingPanel_LevelBuff_{buffIconVM.BuffType}_Detail";
        // The tips view gets the localization keys for title and body, not resolved text.
        tipsView = TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.Tips, transform, (title, content));
    }

    private void CloseTips()
    {
        if (tipsView == null) return;
        TMonoSingleton<UIManager>.Instance.CloseView(tipsView);
        tipsView = null;
    }
}
