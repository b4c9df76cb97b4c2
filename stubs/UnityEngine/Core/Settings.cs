// The stand-in's own settings: where Assets/ and the persistent data live, and the project settings
// (layers, tags, sorting layers) read from Assets/ProjectSettings.json. Not part of Unity's API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace StandIn
{
    public static class Settings
    {
        private static string assetsPath;
        private static string persistentDataPath;
        private static string dataPath;
        private static ProjectSettings project;

        public class ProjectSettings
        {
            public Dictionary<string, int> layers = new Dictionary<string, int>();
            public List<string> tags = new List<string>();
            public List<string> sortingLayers = new List<string>();
        }

        /// <summary>
        /// The Assets/ folder: the environment variable STANDIN_ASSETS, else the first Assets/ with a
        /// catalog.json found from the working folder or the program's folder upwards.
        /// </summary>
        public static string AssetsPath
        {
            get
            {
                if (assetsPath == null)
                {
                    assetsPath = Environment.GetEnvironmentVariable("STANDIN_ASSETS") ?? FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory) ?? Path.GetFullPath("Assets");
                }
                return assetsPath;
            }
            set
            {
                assetsPath = value;
                project = null;
            }
        }

        /// <summary>
        /// Application.dataPath: in the editor the Assets/ folder, so a file the project writes there
        /// is read back as an asset. STANDIN_DATA_PATH (or setting this) points it at another
        /// folder, which is given Assets/'s folders; the asset store reads each file there first,
        /// else from Assets/. Null is Assets/ again.
        /// </summary>
        public static string DataPath
        {
            get
            {
                if (dataPath == null && Environment.GetEnvironmentVariable("STANDIN_DATA_PATH") is string folder)
                {
                    DataPath = folder;
                }
                return dataPath ?? AssetsPath;
            }
            set
            {
                dataPath = value == null ? null : Path.GetFullPath(value);
                foreach (string dir in value == null ? new string[0] : Directory.GetDirectories(AssetsPath, "*", SearchOption.AllDirectories))
                {
                    Directory.CreateDirectory(Path.Combine(dataPath, Path.GetRelativePath(AssetsPath, dir)));
                }
            }
        }

        /// <summary>
        /// Application.persistentDataPath: STANDIN_PERSISTENT_DATA, else a folder under the user's
        /// local application data; created when first asked for.
        /// </summary>
        public static string PersistentDataPath
        {
            get
            {
                if (persistentDataPath == null)
                {
                    persistentDataPath = Environment.GetEnvironmentVariable("STANDIN_PERSISTENT_DATA")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "CandyTowerDefence");
                }
                Directory.CreateDirectory(persistentDataPath);
                return persistentDataPath;
            }
            set { persistentDataPath = value; }
        }

        public static ProjectSettings Project
        {
            get
            {
                if (project == null)
                {
                    string file = Path.Combine(AssetsPath, "ProjectSettings.json");
                    project = File.Exists(file)
                        ? JsonSerializer.Deserialize<ProjectSettings>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true })
                        : new ProjectSettings();
                }
                return project;
            }
        }

        private static string FindAssets(string start)
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "Assets");
                if (File.Exists(Path.Combine(candidate, "catalog.json")))
                {
                    return candidate;
                }
            }
            return null;
        }
    }
}
