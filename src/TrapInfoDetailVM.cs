/*
 * Fills one detail row of a trap: a localized label and an icon named after detailInfo.type, the
 * colour given by the caller, and the values for level 1 and level 2 formatted with the same text
 * template.
 */
using TMPro;
using UnityEngine;

public class TrapInfoDetailVM : ViewModelBase {
    public TBindableProperty<(string, TMP_FontAsset)> InfoText { get; private set; } = new(("", null));
    public TBindableProperty<(string, TMP_FontAsset)> LV1Data = new();
    public TBindableProperty<(string, TMP_FontAsset)> LV2Data = new();
    public TBindableProperty<Sprite> Icon= new TBindableProperty<Sprite>();
    public TBindableProperty<Color> TextColor = new TBindableProperty<Color>();

    protected override void OnValueChanged()
    {
    }

    protected override void UpdateProperties()
    {
    }

    public void UpdateInfo(TrapDetailInfoData detailInfo,bool showNextLevel,Color textColor)
    {
        I18NVM I18N = TMonoSingleton<ViewModelManager>.Instance.GetViewModel<I18NVM>();
        InfoText.Value = I18N.GetText("TrapDetailInfoView_" + detailInfo.type).Value;
        Icon.Value = TSingleton<UISpriteResources>.Instance.LoadSprite("Sprites/TrapInfo/TrapInfo","ingame_icon_"+detailInfo.type);
        TextColor.Value = textColor;
        // lv1 and lv2 hold pipe-separated arguments; "10|2", for example, becomes ["10", "2"] and
        // fills the template's placeholders in order.
        LV1Data.Value = I18N.GetText("TrapDetailInfoView_" + detailInfo.type + "_Info", detailInfo.lv1.Split('|'));

        LV2Data.Value = I18N.GetText("TrapDetailInfoView_" + detailInfo.type + "_Info", detailInfo.lv2.Split('|'));
    }
    
}
