using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Maps the font IDs used in the I18N table to TMP font assets.
/// </summary>
[CreateAssetMenu(menuName = "Font Registry")]
public class FontRegistry : TSingletonScriptableObject<FontRegistry>
{
    [SerializeField] private List<FontInfo> fonts = new List<FontInfo>();

    /// <summary>
    /// Returns the asset of the first entry named fontAssetId; an unknown ID logs an error and
    /// gives null.
    /// </summary>
    public TMP_FontAsset GetFontAsset(string fontAssetId)
    {
        foreach (FontInfo info in fonts)
        {
            if (info != null && info.name == fontAssetId)
            {
                return info.asset;
            }
        }
        Debug.LogErrorFormat("[FontRegistry]: font '{0}' is not registered.", fontAssetId);
        return null;
    }
}
