// The stand-in's asset store: reads Assets/catalog.json and turns its entries into engine objects
// (text assets, prefab templates and ScriptableObjects from JSON, blank placeholders for art).
// It serves Resources and Addressables; written for this project, not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    /// <summary>
    /// Loads the catalog Assets/catalog.json the first time Entries is read, then adds each catalog
    /// given to AddCatalog. Folder entries are set aside in folders. On every Entries call, each
    /// folder becomes one entry per file it now holds, cached in folderFiles so that a file keeps
    /// the same Entry and therefore the same loaded asset. Load creates an entry's asset once
    /// through Create, keyed by the Entry in loaded, and every created asset goes into tracked.
    /// Type names from the catalog or from a ScriptableObject's JSON resolve through FindType,
    /// which caches its result per name, null results included.
    /// </summary>
    public static class AssetDatabase
    {
        public class Entry
        {
            public string address;
            public string resource;
            public string type;
            public string file;
            public string[] labels = new string[0];
            public JsonElement raw;
            public string folder;
            /// <summary>For an entry of Assets/'s own catalog: its file is looked for under Application.dataPath first.</summary>
            public bool main;
            /// <summary>An addressable folder (under folder): each file in it is an asset of the entry's type and labels.</summary>
            public string files;

            public string FilePath
            {
                get
                {
                    if (file == null)
                    {
                        return null;
                    }
                    string written = Path.Combine(Settings.DataPath, file);
                    return main && File.Exists(written) ? written : Path.Combine(folder, file);
                }
            }
        }

        private static List<Entry> entries;
        private static readonly List<Entry> folders = new List<Entry>();
        private static readonly Dictionary<string, Entry> folderFiles = new Dictionary<string, Entry>();
        private static readonly List<string> extraCatalogs = new List<string>();
        private static readonly Dictionary<Entry, Object> loaded = new Dictionary<Entry, Object>();
        private static readonly List<Object> tracked = new List<Object>();
        private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        public static IReadOnlyList<Entry> Entries
        {
            get
            {
                if (entries == null)
                {
                    entries = ReadCatalog(Path.Combine(Settings.AssetsPath, "catalog.json"), true);
                    foreach (string extra in extraCatalogs)
                    {
                        entries.AddRange(ReadCatalog(extra));
                    }
                }
                return folders.Count == 0 ? entries : entries.Concat(FolderFiles()).ToList();
            }
        }

        /// <summary>
        /// An entry for each file now in an addressable folder, in Assets/ or under
        /// Application.dataPath: its address is the folder's address, a slash and the file's name.
        /// An address the catalog gives a file of its own keeps that entry.
        /// </summary>
        private static IEnumerable<Entry> FolderFiles()
        {
            HashSet<string> found = new HashSet<string>(entries.Select(e => e.address).Where(a => a != null));
            foreach (Entry f in folders)
            {
                foreach (string root in new[] { f.folder, f.main ? Settings.DataPath : f.folder })
                {
                    string dir = Path.Combine(root, f.files);
                    foreach (string path in Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0])
                    {
                        string address = f.address + "/" + Path.GetFileName(path);
                        if (!found.Add(address))
                        {
                            continue;
                        }
                        if (!folderFiles.TryGetValue(address, out Entry entry))
                        {
                            entry = new Entry { address = address, type = f.type, file = f.files + "/" + Path.GetFileName(path), labels = f.labels, raw = f.raw, folder = f.folder, main = f.main };
                            folderFiles[address] = entry;
                        }
                        yield return entry;
                    }
                }
            }
        }

        /// <summary>Adds the entries of another catalog (a test's own assets); its files are read from its folder.</summary>
        public static void AddCatalog(string catalogFile)
        {
            catalogFile = Path.GetFullPath(catalogFile);
            if (extraCatalogs.Contains(catalogFile))
            {
                return;
            }
            extraCatalogs.Add(catalogFile);
            entries?.AddRange(ReadCatalog(catalogFile));
        }

        private static List<Entry> ReadCatalog(string file, bool main = false)
        {
            List<Entry> list = new List<Entry>();
            if (!File.Exists(file))
            {
                Debug.LogError("[StandIn] No asset catalog at " + file);
                return list;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                foreach (JsonElement e in doc.RootElement.GetProperty("entries").EnumerateArray())
                {
                    list.Add(new Entry
                    {
                        address = Str(e, "address"),
                        resource = Str(e, "resource"),
                        type = Str(e, "type") ?? "Object",
                        file = Str(e, "file"),
                        labels = e.TryGetProperty("labels", out JsonElement l) ? l.EnumerateArray().Select(x => x.GetString()).ToArray() : new string[0],
                        raw = e.Clone(),
                        folder = Path.GetDirectoryName(file),
                        main = main,
                        files = Str(e, "folder")
                    });
                }
            }
            folders.AddRange(list.Where(e => e.files != null));
            list.RemoveAll(e => e.files != null);
            return list;
        }

        private static string Str(JsonElement e, string name)
        {
            return e.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        internal static void Track(Object obj)
        {
            tracked.Add(obj);
        }

        internal static IEnumerable<Object> Tracked()
        {
            tracked.RemoveAll(o => o == null);
            return tracked;
        }

        public static bool Matches(Entry entry, object key)
        {
            string k = key as string;
            if (k == null)
            {
                return false;
            }
            return entry.address == k || entry.labels.Contains(k);
        }

        /// <summary>The type an entry loads as: its JSON names the class of a ScriptableObject.</summary>
        public static Type EntryType(Entry entry)
        {
            if (entry.type == "ScriptableObject" && entry.file != null)
            {
                string path = entry.FilePath;
                if (File.Exists(path))
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                    {
                        Type t = FindType(doc.RootElement.GetProperty("type").GetString());
                        if (t != null)
                        {
                            return t;
                        }
                    }
                }
            }
            return FindType(entry.type) ?? typeof(Object);
        }

        public static Entry FindByAddress(string address)
        {
            return Entries.FirstOrDefault(e => e.address == address);
        }

        /// <summary>Loads (once) and returns the asset of an entry; a text asset reads its file again, as the editor reimports a changed file.</summary>
        public static Object Load(Entry entry)
        {
            if (loaded.TryGetValue(entry, out Object existing) && existing != null)
            {
                if (existing is TextAsset text && File.Exists(entry.FilePath))
                {
                    text.Reimport(File.ReadAllText(entry.FilePath));
                }
                return existing;
            }
            Object asset = Create(entry);
            loaded[entry] = asset;
            return asset;
        }

        private static Object Create(Entry entry)
        {
            string path = entry.FilePath;
            string assetName = Path.GetFileNameWithoutExtension(entry.address ?? entry.resource ?? entry.file ?? "asset");
            if (path != null && !File.Exists(path))
            {
                throw new FileNotFoundException("Asset file missing: " + path);
            }
            Object asset;
            if (entry.type == "TextAsset")
            {
                asset = new TextAsset(path == null ? "" : File.ReadAllText(path));
            }
            else if (entry.type == "GameObject")
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                {
                    asset = PrefabLoader.Build(doc.RootElement);
                }
                if (assetName.EndsWith(".prefab"))
                {
                    assetName = assetName.Substring(0, assetName.Length - 7);
                }
                asset.name = assetName;
                Track(asset);
                return asset;
            }
            else if (entry.type == "ScriptableObject" && path != null)
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                {
                    Type type = FindType(doc.RootElement.GetProperty("type").GetString());
                    ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
                    so.name = assetName.EndsWith(".asset") ? assetName.Substring(0, assetName.Length - 6) : assetName;
                    if (doc.RootElement.TryGetProperty("fields", out JsonElement fields))
                    {
                        PrefabLoader.SetMembers(so, fields, null);
                    }
                    Track(so);
                    so.Enable();
                    return so;
                }
            }
            else
            {
                Type type = FindType(entry.type);
                if (type == null || !typeof(Object).IsAssignableFrom(type) || type.IsAbstract)
                {
                    throw new InvalidOperationException("Unknown asset type '" + entry.type + "' for " + (entry.address ?? entry.resource));
                }
                // Any other type, such as art, becomes a blank instance whose members come only
                // from the catalog entry's other properties, passed to PrefabLoader.SetMember. No
                // file content is read, unlike the engine, which imports the asset's data.
                asset = (Object)Activator.CreateInstance(type, true);
                foreach (JsonProperty p in entry.raw.EnumerateObject())
                {
                    if (p.Name == "address" || p.Name == "resource" || p.Name == "type" || p.Name == "file" || p.Name == "labels")
                    {
                        continue;
                    }
                    PrefabLoader.SetMember(asset, p.Name == "fields" ? null : p.Name, p.Value, null);
                }
            }
            asset.name = assetName;
            Track(asset);
            return asset;
        }

        /// <summary>A type by short or full name, from the game's assembly first, then the stand-in.</summary>
        public static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (typeCache.TryGetValue(name, out Type cached))
            {
                return cached;
            }
            Type found = null;
            List<Assembly> assemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
            if (!assemblies.Any(a => a.GetName().Name == "Assembly-CSharp"))
            {
                try
                {
                    assemblies.Add(Assembly.Load("Assembly-CSharp"));
                }
                catch (Exception)
                {
                }
            }
            foreach (Assembly assembly in assemblies.OrderBy(a => a.GetName().Name == "Assembly-CSharp" ? 0 : a == typeof(Object).Assembly ? 1 : 2))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                found = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name && !t.IsNested);
                if (found != null)
                {
                    break;
                }
            }
            typeCache[name] = found;
            return found;
        }
    }
}
