/*
 * Asset listing the configuration tables to load, each as a class name and a CSV path that
 * CfgManager reads when it is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SubTableInfo
{
    public string name;
    public string path;

    public SubTableInfo(string name, string path)
    {
        this.name = name;
        this.path = path;
    }
}

[CreateAssetMenu(menuName = "CFG/CFG Table Registry")]
public class CfgTableRegistry : TSingletonScriptableObject<CfgTableRegistry>
{
    public List<SubTableInfo> subTableInfos = new List<SubTableInfo>();
}
