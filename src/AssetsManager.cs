/*
 * Wraps Unity Addressables in a singleton that keeps loaded assets in two dictionaries: single
 * assets under their own key, and groups under a key the caller picks. Batch loading first
 * resolves resource locations for the given keys, then sends each location through the
 * single-asset load, counting results to report progress and one final outcome. Cache reads are
 * synchronous and return null on a miss, so a load must complete before the matching get.
 * Unloading releases cached assets to Addressables and drops their entries, while the plain load
 * and instantiate methods bypass the cache entirely.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using Object = UnityEngine.Object;

public class AssetsManager : TSingleton<AssetsManager>
{
    //资源装载容器
    private Dictionary<string, AssetInfo> assetsCache = new Dictionary<string, AssetInfo>();
    /// <summary>
    /// Group keys live apart from asset keys; CheckCache and UnloadAssetCache consult both maps, so
    /// a key present in both is found and unloaded from both.
    /// </summary>
    private Dictionary<string, AssetInfo> assetGroupCache = new Dictionary<string, AssetInfo>();
    /// <summary>
    /// Private, so no other code can construct it directly.
    /// </summary>
    private AssetsManager()
    {
        
    }

    public void LoadAssetToCacheAsync<T>(string key, Action<bool> callback) where T : Object
    {
        // A key already cached reports true at once and starts no new load.
        if (assetsCache.ContainsKey(key))
        {
            callback?.Invoke(true);
            return;
        }

        Addressables.LoadAssetAsync<T>(key).Completed += handle =>
        {
            if (handle.Status == AsyncOperationStatus.Succeeded)
            {
                // Two calls for the same key before either finishes each start a load; this check
                // keeps the later completion from throwing on a duplicate Add.
                if (!assetsCache.ContainsKey(key))
                {
                    // Type records the runtime type of the result, which may be more derived than
                    // T.
                    assetsCache.Add(key,new AssetInfo(){Asset = handle.Result, Type = handle.Result.GetType()});
                }
                callback?.Invoke(true);
            }
            else
            {
                callback?.Invoke(false);
            }
        };
    }

    public void LoadAssetsToCacheAsync<T>(List<object> key, Addressables.MergeMode mergeMode,
        Action<bool> OnAssetLoadCompleted, Action<float> PerAseetLoaded = null,Action<List<object>> listCb = null) where T : Object
    {
        int resCount = 0;
        int successCount = 0;
        int failCount = 0;
        // If the location lookup fails, result is null and completion reports false.
        GetAssetsLocation<T>(key, mergeMode, result =>
        {
            if (result == null)
            {
                OnAssetLoadCompleted?.Invoke(false);
                return;
            }
            // Captured by every per-asset closure below, along with the two counters, so all
            // completions share one tally.
            resCount = result.Count;

            List<object> keys = null;
            if (listCb != null)
            {
                keys = new List<object>();

            }
            // With no matching locations the batch counts as complete and successful: progress 1,
            // result true, and listCb gets an empty list or null. The loop below then does
            // nothing.
            if (resCount == 0)
            {
                PerAseetLoaded?.Invoke(1);
                OnAssetLoadCompleted?.Invoke(true);
                listCb?.Invoke(keys);
            }
            foreach (var location in result)
            {
                //单个资源加载状态
                Action<bool> Loaded = state =>
                {
                    if (state)
                    {
                        successCount++;
                        if (listCb != null)
                        {
                            // Keys are gathered only when listCb was given, since keys stays null
                            // otherwise.
                            keys.Add(location.PrimaryKey);

                        }
                    }
                    else
                    {
                        failCount++;
                    }

                    // Progress is completed loads over total, e.g. 4 locations with 2 succeeded
                    // and 1 failed gives 3/4 = 0.75.
                    PerAseetLoaded?.Invoke((float)(successCount + failCount) / resCount);

                    // Fires once, when the last load is counted; the result is true only if all
                    // succeeded, so 3 of 4 reports false.
                    if (successCount + failCount == resCount)
                    {
                        OnAssetLoadCompleted?.Invoke(successCount == resCount);
                        listCb?.Invoke(keys);

                    }
        
                };
                // Each asset is cached under its location's primary key, not under the keys passed
                // in; an already cached key calls Loaded synchronously inside this loop.
                LoadAssetToCacheAsync<T>(location.PrimaryKey, Loaded);
            }
            // Releases the location list after every per-asset load has been started; each closure
            // has already captured its own location.
            Addressables.Release(result);
        });
    }

    /// <summary>
    /// Lets a coroutine wait on LoadAssetsToCacheAsync by polling a flag once per frame; a failed
    /// location lookup also sets the flag, so the wait always ends when the batch reports.
    /// </summary>
    public System.Collections.IEnumerator LoadAssetToCacheCoroutine<T>(List<object> key, Addressables.MergeMode mergeMode,Action<float> progressCb = null, Action<List<object>> listCb = null) where T : Object
    {
        float progress = 0f;
        bool isCompleted = false;
        bool isSucceeded = true;
        LoadAssetsToCacheAsync<T>(key, mergeMode, _status =>
        {
            isSucceeded = _status;
            isCompleted = true;
        }, _progress =>
        {
            progress = _progress;
            progressCb?.Invoke(progress);
        }, listCb);
        
        while(!isCompleted)
        {
            yield return null;
        }
        // A failed batch is only logged; the coroutine still finishes normally.
        if (!isSucceeded)
        {
            Debug.Log("部分资源加载失败");
        }
    }
    public void LoadAssetsGroupToCacheAsync<T>(string key, List<object> location, Addressables.MergeMode mergeMode, Action<bool> callback) where T : Object
    {
        // An existing group key reports true without loading, like LoadAssetToCacheAsync.
        if (assetGroupCache.ContainsKey(key))
        {
            callback?.Invoke(true);
            return;
        }
        Addressables.LoadAssetsAsync<T>(location, null, mergeMode).Completed += handle =>
        {
            if (handle.Status == AsyncOperationStatus.Succeeded)
            {
                if (!assetGroupCache.ContainsKey(key))
                {
                    // The whole group is stored under the caller's key, not under each asset's
                    // key, as the IList<T> the load gave.
                    assetGroupCache.Add(key,new AssetInfo(){Assets = (System.Collections.IList)handle.Result, Type = typeof(T)});
                }
                callback.Invoke(true);
            }
            else
            {
                callback.Invoke(false);
            }
        };
    }

    public T GetAssetFromCache<T>(string key) where T : Object
    {
        // A cached asset that is not a T comes back as null through the as cast.
        if (assetsCache.ContainsKey(key))
        {
            return assetsCache[key].Asset as T;
        }

        return null;
    }

    public IList<T> GetAssetGroupFromCache<T>(string key) where T : Object
    {
        if (assetGroupCache.TryGetValue(key, out var a))
        {
            // Returns null when T is not the type the group was loaded as, even when the key
            // exists.
            return a.Assets as IList<T>;
        }

        return null;
    }

    /// <summary>
    /// The key is cast to string, so a non-string key throws InvalidCastException.
    /// </summary>
    public bool CheckCache(object key)
    {
        if (assetsCache.ContainsKey((string)key))
            return true;

        if (assetGroupCache.ContainsKey((string)key))
            return true;
        return false;
    }
    
    public void UnloadAssetCache(string key)
    {
        if (assetsCache.TryGetValue(key, out var aInfo))
        {
            Addressables.Release(aInfo.Asset);
            assetsCache.Remove(key);
        }
        // Checked even after a single-asset hit, because the same key may name a group too.
        if (assetGroupCache.TryGetValue(key, out var aGroupInfo))
        {
            Addressables.Release(aGroupInfo.Assets);
            assetGroupCache.Remove(key);
        }
    }
    public void UnloadAllAssetCache()
    {
        foreach (var keyTuple in assetsCache)
        {
            Addressables.Release(keyTuple.Value.Asset);
        }
        assetsCache.Clear();

        foreach (var val in assetGroupCache)
        {
            Addressables.Release(val.Value.Assets);
        }
        assetGroupCache.Clear();
        // After every cached reference is released, asks Unity to unload assets that nothing
        // references any more.
        Resources.UnloadUnusedAssets();
    }


    //异步方法
    public void LoadAssetAsync<T>(string key,Action<T> callback) where T : UnityEngine.Object
    {
        // Uncached: the callback receives handle.Result whatever the status, and the caller owns
        // releasing the asset.
        Addressables.LoadAssetAsync<T>(key).Completed += handle =>
        {
            callback.Invoke(handle.Result);
        };
    }

    public async Task<T> LoadAssetAsync<T>(string key) where T : UnityEngine.Object
    {
        // Awaitable form of the uncached load; the result is not cached either.
        return await Addressables.LoadAssetAsync<T>(key).Task;
    }
    
    public void GetAssetsLocation(List<object> key, Addressables.MergeMode mergeMode, Action<IList<IResourceLocation>> callback)
    {
        // Passes a null type, so locations of every type matching the keys are returned.
        Addressables.LoadResourceLocationsAsync(key, mergeMode, null).Completed += result =>
        {
            if (result.Status == AsyncOperationStatus.Succeeded)
            {
                callback.Invoke(result.Result);
            }
            else
            {
                callback.Invoke(null);
            }
        };
    }
    public void GetAssetsLocation<T>(List<object> key, Addressables.MergeMode mergeMode, 
        Action<IList<IResourceLocation>> callback) 
    {
        // Filters locations to those that load as T, which is how the batch loader only visits
        // assets of the requested type.
        Addressables.LoadResourceLocationsAsync(key, mergeMode, typeof(T)).Completed += result =>
        {
            if (result.Status == AsyncOperationStatus.Succeeded)
            {
                callback.Invoke(result.Result);
            }
            else
            {
                callback.Invoke(null);
            }
        };
    }
    public void InstantiateAsync(object key, Vector3 position, Quaternion rotation, Action<GameObject> callback, Transform parent = null)
    {
        // The final true asks Addressables to track the handle, so ReleaseInstance can later
        // release it from the GameObject alone.
        Addressables.InstantiateAsync(key, position, rotation, parent, true).Completed += handle =>
        {
            if (handle.Status == AsyncOperationStatus.Succeeded)
            {
                callback.Invoke(handle.Result);
            }
            else
            {
                callback.Invoke(null);
            }
        };
    }

    public void InstantiateAsync(object key, Action<GameObject> callback)
    {
        // Instantiates with no parent in local space; failure hands the callback null.
        Addressables.InstantiateAsync(key, null, false, true).Completed += handle =>
        {
            if (handle.Status == AsyncOperationStatus.Succeeded)
            {
                callback.Invoke(handle.Result);
            }
            else
            {
                callback.Invoke(null);
            }
        };
    }
    
    public void DestroyGameobject(GameObject go)
    {
        if(go == null)
        {
            return;
        }

        // Meant for objects made by InstantiateAsync, which registered their handles for
        // ReleaseInstance.
        Addressables.ReleaseInstance(go);
    }
    /// <summary>
    /// Single entries fill Asset and the runtime type; group entries fill Assets and typeof(T). The
    /// other field stays null.
    /// </summary>
    struct AssetInfo
    {
        public Object Asset { get; set; }
        public System.Collections.IList Assets { get; set; }
        public Type Type { get; set; }
    }
}
