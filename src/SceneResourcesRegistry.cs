/*
 * Holds, in a ScriptableObject asset, the lists of resource keys for the main scene, common use,
 * shared level use and each level. The public properties and GetLevelList copy the serialized
 * lists into SceneResourcesListCache the first time they find the matching cache entry null, and
 * serve that copy afterwards. GetList and the editor methods work on the serialized lists
 * directly. LevelResInfo ties one level number to its key list and can be sorted by level.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(menuName = "Scene Resources Registry")]
public class SceneResourcesRegistry : TSingletonScriptableObject<SceneResourcesRegistry>
{
    [System.Serializable]
    public class LevelResInfo:IComparer<LevelResInfo>,System.IComparable<LevelResInfo>
    {
        public int level = 0;
        public List<string> key = null;
        public LevelResInfo(int level)
        {
            this.level = level;
            this.key = new List<string>();
        }

        public int Compare(LevelResInfo x, LevelResInfo y)
        {
            // A null argument throws NullReferenceException when its level is read.
            if (x.level < y.level)
            {
                return -1;
            }
            else if (x.level == y.level)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        public int CompareTo(LevelResInfo other)
        {
            return Compare(this, other);
        }
    }

    [SerializeField] private List<string> m_MainSceneResources = new List<string>();
    /// <summary>
    /// 公共资源
    /// </summary>
    [SerializeField]private List<string> m_CommonResources = new List<string>();
    /// <summary>
    /// 关卡公共资源
    /// </summary>
    [SerializeField] private List<string> m_LevelCommonResources = new List<string>();
    //关卡资源
    public List<LevelResInfo> LevelResources = new List<LevelResInfo>();


    /// <summary>
    /// 对外开放的场景资源
    /// </summary>
    public List<string> MainSceneResources
    {
        get
        {
            //首次调用，创建缓存
            if (SceneResourcesListCache.MainSceneResourcesCache == null)
            {
                SceneResourcesListCache.MainSceneResourcesCache = new List<string>();
                SceneResourcesListCache.MainSceneResourcesCache.AddRange(m_MainSceneResources);
            }
            return SceneResourcesListCache.MainSceneResourcesCache;
        }
    }
    /// <summary>
    /// 对外开放的公共资源
    /// </summary>
    public List<string> CommonResources
    {
        get
        {
            if (SceneResourcesListCache.CommonResourcesCache == null)
            {
                SceneResourcesListCache.CommonResourcesCache = new List<string>();
                SceneResourcesListCache.CommonResourcesCache.AddRange(m_CommonResources);
            }
            return SceneResourcesListCache.CommonResourcesCache;
        }
    }
    /// <summary>
    /// 对外开放的关卡公共资源
    /// </summary>
    public List<string> LevelCommonResources
    {
        get
        {
            //首次调用时创建缓存数据
            if (SceneResourcesListCache.LevelCommonResourcesCache == null)
            {
                SceneResourcesListCache.LevelCommonResourcesCache = new List<string>();
                SceneResourcesListCache.LevelCommonResourcesCache.AddRange(m_LevelCommonResources);
            }
            return SceneResourcesListCache.LevelCommonResourcesCache;
        }
    }
    
    /// <summary>
    /// 对外开放的关卡资源引用列表
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public List<string> GetLevelList(int level)
    {
        // AddRange copies references to the LevelResInfo objects, so each cached entry shares its
        // key list with the serialized one.
        if (SceneResourcesListCache.LevelResourcesCache == null)
        {
            SceneResourcesListCache.LevelResourcesCache = new List<LevelResInfo>();
            SceneResourcesListCache.LevelResourcesCache.AddRange(this.LevelResources);
        }

        foreach (var l in SceneResourcesListCache.LevelResourcesCache)
        {
            if (level == l.level)
            {
                // Returns the first entry with this level, as a live list; changing it changes the
                // data stored in the asset.
                return l.key;
            }
        }
        // A missing level gets a fresh empty list that is not stored anywhere.
        return new List<string>();
    }
    /// <summary>
    /// 对外开放的通用资源
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<string> GetList(SceneResourcesListType type)
    {
        switch (type)
        {
            case SceneResourcesListType.Common:
                // Returns the serialized lists themselves, not the cached copies the properties
                // hand out.
                return m_CommonResources;
            case SceneResourcesListType.LevelCommon:
                return m_LevelCommonResources;
            case SceneResourcesListType.MainScene:
                return m_MainSceneResources;
            default:
                return new List<string>();
        }
    }



    public bool IsContainsLevel(int level)
    {
        // Reads the serialized LevelResources, not the cache, so it sees editor changes at once.
        foreach (var l in this.LevelResources)
        {
            if (l.level == level)
            {
                return true;
            }
        }
        return false;
    }
    public List<string> GetLevelListEditor(int level)
    {
        if (this.LevelResources == null)
        {
            this.LevelResources = new List<LevelResInfo>();
            this.LevelResources.AddRange(this.LevelResources);
        }
        // Works on the serialized data, unlike GetLevelList, so results follow edits made in the
        // editor.
        foreach (var l in this.LevelResources)
        {
            if (level == l.level)
            {
                return l.key;
            }
        }
        return new List<string>();
    }


    
    /// <summary>
    /// 从表里移除指定等级
    /// </summary>
    /// <param name="level"></param>
    public void RemoveLevel(int level)
    {
        // Scans from the end and stops at the first match, so only the last entry with that level
        // goes; for levels [1, 2, 2], removing 2 drops index 2 and keeps index 1.
        for (int i = LevelResources.Count-1; i >= 0; i--)
        {
            if (LevelResources[i].level == level)
            {
                LevelResources.RemoveAt(i);
                return;
            }
        }
    }
    
}
