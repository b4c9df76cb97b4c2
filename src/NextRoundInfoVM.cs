/*
 * Builds a localized buff description with the signed percentage appended in red, for the
 * next-round panel.
 */
using TMPro;
using UnityEngine;

public class NextRoundInfoVM : ViewModelBase 
{
    public TBindableProperty<(string,TMP_FontAsset)> BuffDetail { get; private set; } = new TBindableProperty<(string, TMP_FontAsset)>(("", null));

    protected override void OnValueChanged()
    {
    }

    protected override void UpdateProperties()
    {
    }

    public void UpdateBuff(string buffType,float value)
    {
        (string, TMP_FontAsset) detail = TMonoSingleton<ViewModelManager>.Instance.GetViewModel<I18NVM>().GetText($"GamingPanel_LevelBuff_{buffType}_Detail").Value;
        // For example, 15 gives "+15%" and −10 gives "-10%" (the minus comes from the number). 0
        // gets no sign. The hex colour comes without '#', so one is added inside the TMP color
        // tag. The font from the lookup is kept.
        detail.Item1 = $"{detail.Item1}<color=#{ColorUtility.ToHtmlStringRGB(Color.red)}>{$"{(value > 0 ? "+" : "")}{value}%"}</color>";
        BuffDetail.Value = detail;
    }
}
