/*
 * Serves localized text as shared bindable properties. GetText creates one property per text ID on
 * first request, from I18NTable in the current language, and keeps it in a registry.
 * UpdateProperties copies the language setting into I18NType on each poll, and a change there
 * makes UpdateAllText rewrite every registered property, so bound views follow a language switch.
 * Missing IDs or languages fall back to the default language or to the raw ID, and such fallbacks
 * are not registered.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class I18NVM : ViewModelBase
{
    public TBindableProperty<string> I18NType { get; private set; } = new TBindableProperty<string>();
    /// <summary>
    /// Repeated requests for an ID get the same property instance from here.
    /// </summary>
    Dictionary<string, TBindableProperty<(string, TMP_FontAsset)>> textRegistry =
        new Dictionary<string, TBindableProperty<(string, TMP_FontAsset)>>();

    private I18NTable table;

    protected override void OnValueChanged()
    {
        
    }

    protected override void UpdateProperties()
    {
        I18NType.Value = DataArchive.Instance.SettingData.Language.ToString();
    }
    private void Awake()
    {
        I18NType.OnValueChanged((oldValue, newValue) =>
        {
            UpdateAllText(newValue);
        });
        // The table is assigned before the first UpdateProperties call, so a change callback
        // triggered by the first language value already has it.
        table = CfgManager.Instance.GetTable<I18NTable>();
        UpdateProperties();
    }

    private void UpdateAllText(string newType)
    {
        foreach (var pair in textRegistry)
        {
            I18N i18N = table.GetRecord(pair.Key);
            // Each record's text and font ID sets are keyed by the language name string.
            pair.Value.Value = (i18N.ContentSet[newType], FontRegistry.Instance.GetFontAsset(i18N.FontAssetIDSet[newType]));
        }
    }

    public TBindableProperty<(string text, TMP_FontAsset font)> GetText(string textID)
    {
        if (!textRegistry.ContainsKey(textID))
        {
            I18N i18n = null;
            try
            {
                i18n = table.GetRecord(textID);
                if (i18n == null)
                {
                    // A missing record becomes a KeyNotFoundException so it takes the same
                    // fallback path as a missing language.
                    throw new KeyNotFoundException(textID);
                }
                textRegistry.Add(textID,
                    new TBindableProperty<(string, TMP_FontAsset)>(
                        (i18n.ContentSet[I18NType.Value], FontRegistry.Instance.GetFontAsset(i18n.FontAssetIDSet[I18NType.Value]))
                    ));
            }
            catch (System.Exception e) when (e is System.ArgumentNullException || e is KeyNotFoundException)
            {
                Debug.LogErrorFormat("Can not find ID-'{0}' in I18N-{1}. Use default, please check.", textID, I18NType.Value);

                // If the record exists but lacks the current language, the default language is
                // tried; that property is not registered and will not follow later language
                // switches.
                if (i18n != null)
                {
                    try
                    {
                        return
                            new TBindableProperty<(string, TMP_FontAsset)>(
                                (i18n.ContentSet[SettingData.Default.Language.ToString()], FontRegistry.Instance.GetFontAsset(i18n.FontAssetIDSet[SettingData.Default.Language.ToString()]))
                            );
                    }
                    catch (KeyNotFoundException)
                    {
                    }
                }
                // Last resort: the text ID itself with no font.
                return new TBindableProperty<(string, TMP_FontAsset)>((textID, null));
            }
        }
        return textRegistry[textID];
    }

    public (string, TMP_FontAsset) GetText(string textID, object[] args)
    {
        TBindableProperty<(string, TMP_FontAsset)> textGroup = GetText(textID);
        // The result is a snapshot: for example, "{0} left" with args [3] gives "3 left", and it
        // is not updated on a language change.
        return (string.Format(textGroup.Value.Item1, args), textGroup.Value.Item2);
    }
}
