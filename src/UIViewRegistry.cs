/*
 * Asset that maps each UIViewName to a load path. The serialized list is edited in the inspector
 * and turned into a dictionary whenever the asset is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UIViewPathInfo
{    
    [HideInInspector]public string name;
    [HideInInspector]public UIViewName viewName;
    public string path;

    public UIViewPathInfo(UIViewName viewName, string path)
    {
        this.viewName = viewName;
        this.path = path;
        this.name = viewName.ToString();
    }
}

[CreateAssetMenu(menuName = "UIView Registry")]
public class UIViewRegistry : TSingletonScriptableObject<UIViewRegistry>
{
    private Dictionary<UIViewName, string> viewInfoDictionary;

    public List<UIViewPathInfo> viewPathInfos = new List<UIViewPathInfo>();

    private void OnEnable()
    {
        viewInfoDictionary = new Dictionary<UIViewName, string>();
        foreach (var info in viewPathInfos)
        {
            // A view name listed twice makes Add throw, and GetPath throws for a name that is not
            // listed.
            viewInfoDictionary.Add(info.viewName, info.path);
        }
    }

    public string GetPath(UIViewName viewName)
    {
        return viewInfoDictionary[viewName];
    }
}
