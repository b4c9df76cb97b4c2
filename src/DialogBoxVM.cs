/*
 * Shows one localized text: UpdateText looks up the ID through I18NVM and copies the current text
 * and font into Dialog.
 */
using TMPro;
using UnityEngine;

public class DialogBoxVM : ViewModelBase
{
    public TBindableProperty<(string, TMP_FontAsset)> Dialog { get; private set; } = new TBindableProperty<(string, TMP_FontAsset)>(("", null));

    protected override void OnValueChanged()
    {
        
    }

    protected override void UpdateProperties()
    {
        
    }

    public void UpdateText(string textID)
    {
        I18NVM i18n = ViewModelManager.Instance.GetViewModel<I18NVM>();
        // Only the current value is copied, so a later language switch leaves Dialog unchanged
        // until UpdateText runs again.
        Dialog.Value = i18n.GetText(textID).Value;
    }
}
