using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds a trap's config by its TrapInfo ID. The config asset is
/// "TrapInfoConfig/{ConfigName}_Lv{Level}.asset", where ConfigName is TrapInfo_ followed by the
/// record's ClassName (CrossBowDoor's is TrapInfo_Crossbow) and Level is the record's level. A
/// missing asset gives a blank config of the trap's config class (TrapinfoConfigBase when the trap
/// has none of its own) with default values.
/// </summary>
public class TrapReadInfo : TSingleton<TrapReadInfo>
{
    /// <summary>
    /// Trap classes whose config class is not named TrapInfo_ followed by the class name.
    /// </summary>
    private static readonly Dictionary<string, string> s_configNames = new Dictionary<string, string>
    {
        { "CrossBowDoor", "TrapInfo_Crossbow" },
    };

    private Dictionary<int, TrapinfoConfigBase> m_configs = new Dictionary<int, TrapinfoConfigBase>();

    private TrapReadInfo() { }

    /// <summary>
    /// The config of the trap with this ID, with BaseInfo set to its TrapInfo record, or null when
    /// no record has the ID (0 is "no next level"). Every call for one ID returns the same cached
    /// copy, made once from the asset, so runtime edits never touch the asset.
    /// </summary>
    public TrapinfoConfigBase GetConfigByID(int id)
    {
        if (m_configs.TryGetValue(id, out TrapinfoConfigBase config))
        {
            return config;
        }

        TrapInfo record = TSingleton<CfgManager>.Instance.GetTable<TrapInfoTable>().GetRecord(id);
        if (record == null)
        {
            return null;
        }

        if (!s_configNames.TryGetValue(record.ClassName, out string configName))
        {
            configName = "TrapInfo_" + record.ClassName;
        }

        string path = string.Format("TrapInfoConfig/{0}_Lv{1}.asset", configName, record.Level);
        TrapinfoConfigBase asset = TSingleton<AssetsManager>.Instance.GetAssetFromCache<TrapinfoConfigBase>(path);
        if (asset == null)
        {
            asset = (TrapinfoConfigBase)ScriptableObject.CreateInstance(GetConfigType(configName));
            Debug.Log("Not Found" + path);
        }

        config = (TrapinfoConfigBase)asset.Clone();
        config.BaseInfo = record;
        m_configs.Add(id, config);
        return config;
    }

    /// <summary>
    /// The config class of that name in this assembly, or TrapinfoConfigBase when there is none.
    /// </summary>
    private static Type GetConfigType(string configName)
    {
        Type type = typeof(TrapinfoConfigBase).Assembly.GetType(configName);
        if (type == null || !typeof(TrapinfoConfigBase).IsAssignableFrom(type))
        {
            return typeof(TrapinfoConfigBase);
        }
        return type;
    }
}
