// Stand-in for Unity's Addressables package: keys and labels from Assets/catalog.json, Union and
// Intersection, handles that complete at once with Completed and Task; written for this project, not the package's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using StandIn;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

namespace UnityEngine.AddressableAssets
{
    public class InvalidKeyException : Exception
    {
        public InvalidKeyException(object key) : base("No Location found for Key=" + key)
        {
        }
    }

    public static class Addressables
    {
        public enum MergeMode
        {
            None = 0,
            UseFirst = 0,
            Union = 1,
            Intersection = 2
        }

        private class Location : IResourceLocation
        {
            public AssetDatabase.Entry entry;

            public string PrimaryKey
            {
                get { return entry.address; }
            }

            public string InternalId
            {
                get { return entry.file ?? entry.address; }
            }

            public Type ResourceType
            {
                get { return AssetDatabase.EntryType(entry); }
            }
        }

        private static IEnumerable<object> Keys(object keys)
        {
            if (keys is string || !(keys is IEnumerable))
            {
                return new[] { keys };
            }
            return ((IEnumerable)keys).Cast<object>();
        }

        private static List<AssetDatabase.Entry> Resolve(IEnumerable<object> keys, MergeMode mode, Type type)
        {
            List<AssetDatabase.Entry> result = null;
            foreach (object key in keys)
            {
                List<AssetDatabase.Entry> matching = AssetDatabase.Entries.Where(e => e.address != null && AssetDatabase.Matches(e, key)).ToList();
                if (result == null)
                {
                    result = matching;
                }
                else if (mode == MergeMode.Intersection)
                {
                    result = result.Intersect(matching).ToList();
                }
                else if (mode == MergeMode.Union)
                {
                    result = result.Union(matching).ToList();
                }
            }
            result = result ?? new List<AssetDatabase.Entry>();
            if (type != null)
            {
                result = result.Where(e => type.IsAssignableFrom(AssetDatabase.EntryType(e)) || (typeof(Component).IsAssignableFrom(type) && e.type == "GameObject")).ToList();
            }
            return result;
        }

        public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(IEnumerable keys, MergeMode mode, Type type = null)
        {
            IList<IResourceLocation> locations = Resolve(keys.Cast<object>(), mode, type).Select(e => (IResourceLocation)new Location { entry = e }).ToList();
            return AsyncOperationHandle<IList<IResourceLocation>>.Done(locations);
        }

        public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(object key, Type type = null)
        {
            return LoadResourceLocationsAsync(Keys(key).ToList(), MergeMode.Union, type);
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            if (key is IResourceLocation location)
            {
                key = location.PrimaryKey;
            }
            AssetDatabase.Entry entry = Resolve(new[] { key }, MergeMode.Union, typeof(TObject)).FirstOrDefault();
            if (entry == null)
            {
                Exception e = new InvalidKeyException(key);
                Debug.LogError(e.Message);
                return AsyncOperationHandle<TObject>.Failed(e);
            }
            try
            {
                return AsyncOperationHandle<TObject>.Done((TObject)(object)Cast(AssetDatabase.Load(entry), typeof(TObject)));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return AsyncOperationHandle<TObject>.Failed(e);
            }
        }

        private static Object Cast(Object asset, Type type)
        {
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return asset;
        }

        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(IEnumerable keys, Action<TObject> callback, MergeMode mode)
        {
            List<AssetDatabase.Entry> found = Resolve(keys.Cast<object>(), mode, typeof(TObject));
            if (found.Count == 0)
            {
                Exception e = new InvalidKeyException(string.Join(",", keys.Cast<object>()));
                Debug.LogError(e.Message);
                return AsyncOperationHandle<IList<TObject>>.Failed(e);
            }
            List<TObject> assets = new List<TObject>();
            foreach (AssetDatabase.Entry entry in found)
            {
                TObject asset = (TObject)(object)Cast(AssetDatabase.Load(entry), typeof(TObject));
                callback?.Invoke(asset);
                assets.Add(asset);
            }
            return AsyncOperationHandle<IList<TObject>>.Done(assets);
        }

        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback)
        {
            return LoadAssetsAsync(Keys(key).ToList(), callback, MergeMode.Union);
        }

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Vector3 position, Quaternion rotation, Transform parent = null, bool trackHandle = true)
        {
            AsyncOperationHandle<GameObject> load = LoadAssetAsync<GameObject>(key);
            if (load.Status != AsyncOperationStatus.Succeeded)
            {
                return load;
            }
            GameObject instance = Object.Instantiate(load.Result, position, rotation, parent);
            return AsyncOperationHandle<GameObject>.Done(instance);
        }

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false, bool trackHandle = true)
        {
            AsyncOperationHandle<GameObject> load = LoadAssetAsync<GameObject>(key);
            if (load.Status != AsyncOperationStatus.Succeeded)
            {
                return load;
            }
            GameObject instance = parent == null ? Object.Instantiate(load.Result) : Object.Instantiate(load.Result, parent, instantiateInWorldSpace);
            return AsyncOperationHandle<GameObject>.Done(instance);
        }

        /// <summary>Assets stay loaded in the stand-in; releasing one is a no-op.</summary>
        public static void Release<TObject>(TObject obj)
        {
        }

        public static void Release(AsyncOperationHandle handle)
        {
        }

        public static bool ReleaseInstance(GameObject instance)
        {
            if (instance == null)
            {
                return false;
            }
            Object.Destroy(instance);
            return true;
        }
    }
}

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public interface IResourceLocation
    {
        string PrimaryKey { get; }

        string InternalId { get; }

        Type ResourceType { get; }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None = 0,
        Succeeded = 1,
        Failed = 2
    }

    public struct AsyncOperationHandle
    {
        public AsyncOperationStatus Status;
    }

    /// <summary>A handle whose operation has already finished: Completed runs a handler as soon as it is added.</summary>
    public struct AsyncOperationHandle<TObject>
    {
        private TObject result;
        private AsyncOperationStatus status;
        private Exception exception;

        internal static AsyncOperationHandle<TObject> Done(TObject value)
        {
            return new AsyncOperationHandle<TObject> { result = value, status = AsyncOperationStatus.Succeeded };
        }

        internal static AsyncOperationHandle<TObject> Failed(Exception e)
        {
            return new AsyncOperationHandle<TObject> { status = AsyncOperationStatus.Failed, exception = e };
        }

        public TObject Result
        {
            get { return result; }
        }

        public AsyncOperationStatus Status
        {
            get { return status; }
        }

        public Task<TObject> Task
        {
            get { return System.Threading.Tasks.Task.FromResult(result); }
        }

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            // A handler runs synchronously inside the += call, before the subscribing line
            // returns, and is not kept, so remove has nothing to drop. The real package defers
            // this callback when the operation is already done, rather than calling it during the
            // subscription.
            add { value?.Invoke(this); }
            remove { }
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle)
        {
            return new AsyncOperationHandle { Status = handle.status };
        }
    }
}
