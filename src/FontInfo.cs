/*
 * Serializable pairing of a name with a TextMeshPro font asset.
 */
using UnityEngine;
using System;
using TMPro;

[Serializable]
public class FontInfo
{
    public string name;

    public TMP_FontAsset asset;
}
