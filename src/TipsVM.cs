/*
 * Resolves a name ID and a detail ID through I18NVM into (text, font) pairs for a tips panel. Both
 * start as empty text with no font.
 */
using TMPro;

public class TipsVM : ViewModelBase {

    public TBindableProperty<(string, TMP_FontAsset)> TipsName { get; private set; } = new(("", null));
    public TBindableProperty<(string, TMP_FontAsset)> TipsDetail { get; private set; } = new(("", null));

    protected override void OnValueChanged()
    {
        
    }

    protected override void UpdateProperties()
    {
        
    }

    public void UpdateTips(string nameID,string detailID)
    {
        I18NVM I18N = TMonoSingleton<ViewModelManager>.Instance.GetViewModel<I18NVM>();
        TipsName.Value = I18N.GetText(nameID).Value;
        TipsDetail.Value = I18N.GetText(detailID).Value;
    }
}
