/*
 * Plays visual effects by ID from EffectInfoTable in one of three modes: a single shared instance,
 * a pooled object, or a one-off instance destroyed on recycle. Assets must be in the AssetsManager
 * cache. Preload fills the cache and builds instances and pools for preload records, while Play
 * loads missing assets on demand and retries. Player settings can suppress enemy or trap effects
 * and are updated through events subscribed in Init and removed in Clear. Clear tears down the
 * effects and unloads each recorded asset path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class EffectManager : TSceneSingleton<EffectManager>
{
    Dictionary<int, GameObjectPool> effectPools = new Dictionary<int, GameObjectPool>();  // 对象池特效
    /// <summary>
    /// One object per effect ID, created once and reused by every Play of that ID.
    /// </summary>
    Dictionary<int, EffectBase> instanceEffect = new Dictionary<int, EffectBase>();         // 实例化特效
    List<EffectBase> onceEffectList = new List<EffectBase>();                  // 一次性特效
    List<EffectBase> playingEffect = new List<EffectBase>(); 
    /// <summary>
    /// Paths to release in UnloadAssets. Preload replaces the list with its own keys, and each
    /// on-demand load appends to it.
    /// </summary>
    List<object> m_LoadedAssets = new List<object>();
    private bool m_enemyEffectFlag = true;
    private bool m_trapEffectFlag = true;

    public void Init()
    {
        m_enemyEffectFlag = TSingleton<DataArchive>.Instance.SettingData.EnemyEffect;
        m_trapEffectFlag  = TSingleton<DataArchive>.Instance.SettingData.TrapEffect;

        TSingleton<EventManager>.Instance.AddEventListener<bool>(DataArchiveEvent.EnemyEffectEvent, onEnemyEffectSettingChanged);
        TSingleton<EventManager>.Instance.AddEventListener<bool>(DataArchiveEvent.TrapEffectEvent, onTrapEffectSettingChanged);
    }

    public IEnumerator Preload()
    {
        EffectInfoTable table = TSingleton<CfgManager>.Instance.GetTable<EffectInfoTable>();

        List<object> toLoadKeys = new List<object>();
        foreach(var record in table)
        {
            if (record.IsPreload)
            {
                toLoadKeys.Add(record.Path);
            }
        }
        m_LoadedAssets = toLoadKeys;

        // The pools and instances built below read from the cache, so they must wait until this
        // load finishes.
        yield return StartCoroutine(TSingleton<AssetsManager>.Instance.LoadAssetToCacheCoroutine<GameObject>
            (toLoadKeys, Addressables.MergeMode.Union));

        foreach(var record in table)
        {
            if (record.IsPreload)
            {
                addEffect(record.ID);
            }
        }

        Debug.Log("<color=green>特效资源加载完成</color>");
    }

    public void Play(int ID, Vector3 pos, Transform parent = null, Action<EffectBase> callback = null)
    {
        // Passes an all-zero quaternion, which the main overload tests with IsEqualZero before
        // applying a rotation.
        Play(ID, pos, new Quaternion(0, 0, 0, 0), parent, callback);
    }

    public void Play(int ID, Vector3 pos, Quaternion rotation, Transform parent = null, Action<EffectBase> callback = null)
    {
        Play(ID,pos, rotation, Vector3.zero, parent, callback);
    }

    public void Play(int ID, Vector3 pos, Quaternion rotation, Vector3 offset, Transform parent = null, Action<EffectBase> callback = null)
    {
        EffectInfo info = TSingleton<CfgManager>.Instance.GetTable<EffectInfoTable>().GetRecord(ID);

        if (info == null)
        {
            callback?.Invoke(null);
            return;
        }

        // Type 2 effects are gated by the enemy setting and type 1 by the trap setting. A
        // suppressed effect returns without calling the callback.
        if (!m_enemyEffectFlag && info.Type == 2)
        {
            return;
        }
        
        if (!m_trapEffectFlag && info.Type == 1)
        {
            return;
        }

        // 动态加载
        if(!TSingleton<AssetsManager>.Instance.CheckCache(info.Path))
        {
            // Play runs again from the load callback, so the caller's callback fires later, once
            // the asset is cached.
            TSingleton<AssetsManager>.Instance.LoadAssetToCacheAsync<GameObject>(info.Path, (res)=>{
                m_LoadedAssets.Add(info.Path);
                Play(ID, pos, rotation, parent, callback);
            });
            return;
        }

        EffectBase effect = null;
        if (info.Instance)
        {
            // The shared instance is moved and replayed, so back-to-back plays of the same ID
            // reuse one object.
            if (!instanceEffect.TryGetValue(ID, out effect))
            {
                addEffect(ID);
                effect = instanceEffect[ID];
            }
        }
        else if (info.IsPool)
        {
            GameObjectPool pool = null;
            if (!effectPools.TryGetValue(ID, out pool))
            {
                addEffect(ID);
                pool = effectPools[ID];
            }
            // Pooled objects are reactivated here, and Recycle returns them to the pool with Push.
            effect = pool.Pop().GetComponent<EffectBase>();
            if (effect == null)
            {
                Debug.LogFormat("特效_ {0} 未挂载EffectBase组件", info.Note);
                callback?.Invoke(null);
                return;
            }
            effect.gameObject.SetActive(true);
        }
        else
        {
            effect = getEffect(ID);
            // One-off effects are tracked so RecycleAll and Clear can stop them and Recycle can
            // remove and destroy them.
            onceEffectList.Add(effect);
        }

        if (effect == null)
        {
            callback?.Invoke(null);
            return;
        }

        effect.transform.position = pos;
        effect.transform.localScale = info.Scale * Vector3.one;
        if(!rotation.IsEqualZero())
        {
            effect.transform.rotation = rotation;
        }
        effect.offset = offset;
        effect.ID = ID;

        // The parent is set only for effects configured to follow; the others stay at pos.
        if (info.IsFollow)
        {
            effect.parent = parent;
        }

        effect.Play();
        callback?.Invoke(effect);
    }

    public void Play(int ID, Vector3 pos, Vector3 scale, Action<EffectBase> callback = null)
    {
        // The scale is applied in the callback, after the main overload has set localScale from
        // the table and started the effect.
        Play(ID, pos, null, (effect) =>
        {
            if(effect == null)
            {
                callback?.Invoke(null);
                return;
            }

            effect.transform.localScale = scale;
            callback?.Invoke(effect);
        });
    }

    /// <summary>
    /// Stops the shared instances and one-off effects and empties the one-off list. The instances
    /// and pools are kept for reuse.
    /// </summary>
    public void RecycleAll()
    {
        foreach (KeyValuePair<int, EffectBase> pair in instanceEffect)
        {
            pair.Value.Stop();
        }

        foreach (var effect in playingEffect)
        {
            effect.Stop();
        }
        playingEffect.Clear();

        for (int i = onceEffectList.Count - 1; i >= 0; i--)
        {
            onceEffectList[i].Stop();
        }
        onceEffectList.Clear();
    }

    public void Recycle(EffectBase effect)
    {
        EffectInfoTable table = TSingleton<CfgManager>.Instance.GetTable<EffectInfoTable>();
        var record = table.GetRecord(effect.ID);
        if (record == null || effect == null)
        {
            return;
        }

        // Shared instances stay alive for later plays.
        if (record.Instance == true)
        {
            return;
        }
        else if (record.IsPool)
        {
            GameObjectPool pool = null;
            if(effectPools.TryGetValue(effect.ID, out pool))
            {
                pool.Push(effect.gameObject);
            }
        }
        else
        {
            onceEffectList.Remove(effect);
            Destroy(effect.gameObject);
        }
    }

    public void Clear()
    {
        TSingleton<EventManager>.Instance.RemoveEventListener<bool>(DataArchiveEvent.EnemyEffectEvent, onEnemyEffectSettingChanged);
        TSingleton<EventManager>.Instance.RemoveEventListener<bool>(DataArchiveEvent.TrapEffectEvent, onTrapEffectSettingChanged);

        foreach (KeyValuePair<int, EffectBase> pair in instanceEffect)
        {
            Destroy(pair.Value.gameObject);
        }
        instanceEffect.Clear();

        foreach (KeyValuePair<int, GameObjectPool> pair in effectPools)
        {
            pair.Value.Clear();
        }
        effectPools.Clear();

        // One-off effects are stopped, not destroyed, before the list is emptied.
        foreach (var effect in onceEffectList)
        {
            effect.Stop();
        }
        onceEffectList.Clear();

        playingEffect.Clear();

        // Releases the cached asset of every recorded path after the objects built from them have
        // been destroyed or cleared.
        UnloadAssets();
    }

    /// <summary>
    /// Builds the shared instance or pool for an ID from the cached prefab. It does nothing for
    /// one-off effects, for unknown IDs, or when the instance or pool already exists.
    /// </summary>
    void addEffect(int ID)
    {
        EffectInfoTable table = TSingleton<CfgManager>.Instance.GetTable<EffectInfoTable>();
        var record = table.GetRecord(ID);
        if (record == null)
        {
            return;
        }

        if (record.Instance)
        {
            if (instanceEffect.ContainsKey(ID)) return;

            EffectBase effect = Instantiate(TSingleton<AssetsManager>.Instance.GetAssetFromCache<GameObject>(record.Path)).GetComponent<EffectBase>();
            // Parented under the manager with its world position kept.
            effect.transform.SetParent(transform, true);

            instanceEffect.Add(ID, effect);
        }
        else if (record.IsPool)
        {
            if (effectPools.ContainsKey(ID)) return;

            var prefab = TSingleton<AssetsManager>.Instance.GetAssetFromCache<GameObject>(record.Path);
            // The pool size comes from the record's PoolCount.
            GameObjectPool objPool = new GameObjectPool(prefab, record.PoolCount);
            objPool.IsDisable = false;

            effectPools.Add(ID, objPool);
        }
    }

    EffectBase getEffect(int ID)
    {
        EffectInfoTable table = TSingleton<CfgManager>.Instance.GetTable<EffectInfoTable>();
        var record = table.GetRecord(ID);
        if (record == null)
        {
            return null;
        }

        var prefab = TSingleton<AssetsManager>.Instance.GetAssetFromCache<GameObject>(record.Path);
        EffectBase effect = Instantiate(prefab).GetComponent<EffectBase>();
        effect.transform.SetParent(transform, true);
        if (effect == null)
        {
            Debug.LogErrorFormat("ID：{0}特效，未挂载脚本", ID);
        }
        return effect;
    }

    private void UnloadAssets()
    {
        if(m_LoadedAssets == null)
        {
            return;
        }
        foreach(var asset in m_LoadedAssets)
        {
            TSingleton<AssetsManager>.Instance.UnloadAssetCache((string)asset);
        }
        m_LoadedAssets.Clear();
    }

    private void onEnemyEffectSettingChanged(bool flag)
    {
        m_enemyEffectFlag = flag;
    }

    private void onTrapEffectSettingChanged(bool flag)
    {
        m_trapEffectFlag = flag;
    }
}
