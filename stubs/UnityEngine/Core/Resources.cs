// Stand-in for Unity's Resources, served from the catalog's "resource" paths; written for this project, not the engine's code.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Serves catalog entries whose resource path matches. Each entry is loaded and kept if it is
    /// of the asked type, or, for a GameObject asked for as a Component type, that GameObject's
    /// component. UnloadUnusedAssets frees nothing here, unlike Unity, and only returns a new
    /// AsyncOperation.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (AssetDatabase.Entry entry in AssetDatabase.Entries.Where(e => e.resource == path))
            {
                Object asset = Pick(AssetDatabase.Load(entry), systemTypeInstance);
                if (asset != null)
                {
                    return asset;
                }
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string prefix = path.TrimEnd('/') + "/";
            List<Object> found = new List<Object>();
            foreach (AssetDatabase.Entry entry in AssetDatabase.Entries.Where(e => e.resource != null && (e.resource == path || e.resource.StartsWith(prefix))))
            {
                Object asset = Pick(AssetDatabase.Load(entry), systemTypeInstance);
                if (asset != null)
                {
                    found.Add(asset);
                }
            }
            return found.ToArray();
        }

        private static Object Pick(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        /// <summary>Every loaded asset and scene object of the type, active or not.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> found = AssetDatabase.Tracked().OfType<T>().ToList();
            found.AddRange(Object.FindObjectsOfType<T>(true).Where(o => !found.Contains(o)));
            return found.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}
