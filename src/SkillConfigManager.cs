/*
 * Caches one ScriptableObject per config type. On the first request it loads
 * "SkillConfig/{TypeName}.asset" from the asset cache, or creates a default instance if no asset
 * is found. Later calls return the same object.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillConfigManager : TSingleton<SkillConfigManager>
{
private Dictionary<System.Type, ScriptableObject> m_Configs = new Dictionary<System.Type, ScriptableObject>();
private SkillConfigManager()
{

}
/// <summary>
/// 不存在则创建配置时，但key的名字最好与类名一致，方便查找
/// </summary>
/// <returns></returns>
public T GetConfig<T>() where T : ScriptableObject
{
	if (m_Configs.TryGetValue(typeof(T), out ScriptableObject value))
	{
		return value as T;
	}
	else
	{
		string path=$"SkillConfig/{typeof(T).Name}.asset";
		value=TSingleton<AssetsManager>.Instance.GetAssetFromCache<T>(path);
		if (value==null)
		{
			// The default instance is cached as well, so an asset for that type is not looked up
			// again afterwards.
			value = ScriptableObject.CreateInstance<T>();
		}
		m_Configs.Add(typeof(T), value);
		return value as T;
	}
}
}
