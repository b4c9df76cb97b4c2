/*
 * Singleton that supplies trap configs. A lookup by ID goes to TrapReadInfo. A lookup by type
 * loads the TrapInfoConfig asset named after that type and hands back a clone.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrapInfoConfigManager : TSingleton<TrapInfoConfigManager>
{

    static int Count = 1;
    private TrapInfoConfigManager() { }
    Dictionary<string, ScriptableObject> m_Configs = new Dictionary<string, ScriptableObject>();

    public T GetConfig<T>() where T : TrapinfoConfigBase
    {
        if (m_Configs.TryGetValue(typeof(T).Name + "_Lv1", out ScriptableObject scriptableObject))
        {
            return scriptableObject as T;
        }

        if (m_Configs.TryGetValue(typeof(T).Name + "_Lv2", out scriptableObject))
        {
            return scriptableObject as T;
        }

        string path;
        // The first load of a type uses the _Lv1 asset path. Once the type name is in trapType,
        // later loads use the _Lv2 path.
        if (trapType.Contains(typeof(T).Name))
        {
            path = string.Format("TrapInfoConfig/{0}{1}.asset", typeof(T).Name,  "_Lv2");
        }
        else
        {
            path = string.Format("TrapInfoConfig/{0}{1}.asset", typeof(T).Name,  "_Lv1");
        }
        
        
        scriptableObject = TSingleton<AssetsManager>.Instance.GetAssetFromCache<T>(path);
        if (scriptableObject == null)
        {
            // If the asset is missing, a blank instance with the field defaults is used and the
            // path is logged.
            scriptableObject = ScriptableObject.CreateInstance<T>();
            Debug.Log("Not Found" + path);
        }

        // Writing a field on the clone leaves the cached asset alone. MemberwiseClone is shallow,
        // so list references such as detailInfoDatas are shared.
        var result = ((TrapinfoConfigBase)scriptableObject).Clone() as ScriptableObject;
        m_Configs.Add(path, result);
        trapType.Add(typeof(T).Name);

        return result as T;
    }

    public TrapinfoConfigBase GetConfig(int ID)
    {
        return TSingleton<TrapReadInfo>.Instance.GetConfigByID(ID);
    }


    List<string> trapType = new List<string>();

}
