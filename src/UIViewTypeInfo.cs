/*
 * Fixed table telling how each UIViewType is managed: InfoPanel as Single, CtrlPanel as Stack, and
 * every other listed type as None.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIViewTypeInfo : TSingleton<UIViewTypeInfo>
{
    Dictionary<UIViewType, UIControlType> typeInfos;

    private UIViewTypeInfo()
    {
        typeInfos = new Dictionary<UIViewType, UIControlType>();
        typeInfos.Add(UIViewType.None, UIControlType.None);
        typeInfos.Add(UIViewType.InfoPanel, UIControlType.Single);
        typeInfos.Add(UIViewType.CtrlViews, UIControlType.None);
        typeInfos.Add(UIViewType.CtrlPanel, UIControlType.Stack);
        typeInfos.Add(UIViewType.PopupWnd, UIControlType.None);
        typeInfos.Add(UIViewType.Mask, UIControlType.None);
        typeInfos.Add(UIViewType.ComboView, UIControlType.None);
    }

    public UIControlType GetControlType(UIViewType type)
    {
        // A type missing from the table makes the indexer throw KeyNotFoundException.
        return typeInfos[type];
    }
}
