// Stand-in for Steamworks.NET's SteamRemoteStorage: the cloud files are files in a local folder;
// written for this project, not the library's code.
using System;
using System.IO;
using UnityEngine;

namespace Steamworks
{
    public static class SteamRemoteStorage
    {
        /// <summary>
        /// The folder the environment variable STANDIN_STEAM_CLOUD names, else "SteamCloud" under
        /// Application.persistentDataPath.
        /// </summary>
        private static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("STANDIN_STEAM_CLOUD");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Application.persistentDataPath, "SteamCloud") : folder;
            }
        }

        /// <summary>The file's path in the folder, or null for a name that would leave it.</summary>
        private static string PathOf(string pchFile)
        {
            if (string.IsNullOrEmpty(pchFile))
            {
                return null;
            }
            string folder = Path.GetFullPath(Folder);
            string path = Path.GetFullPath(Path.Combine(folder, pchFile));
            return path.StartsWith(folder + Path.DirectorySeparatorChar, StringComparison.Ordinal) ? path : null;
        }

        /// <summary>Writes the first cubData bytes of pvData as the whole file.</summary>
        public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
        {
            string path = PathOf(pchFile);
            if (path == null || pvData == null || cubData < 0 || cubData > pvData.Length)
            {
                return false;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                stream.Write(pvData, 0, cubData);
            }
            return true;
        }

        /// <summary>Reads up to cubDataToRead bytes into pvData; returns how many were read, 0 for no file.</summary>
        public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
        {
            string path = PathOf(pchFile);
            if (path == null || pvData == null || !File.Exists(path))
            {
                return 0;
            }
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                int count = (int)Math.Min(stream.Length, Math.Min(cubDataToRead, pvData.Length));
                int read = 0;
                while (read < count)
                {
                    int n = stream.Read(pvData, read, count - read);
                    if (n == 0)
                    {
                        break;
                    }
                    read += n;
                }
                return read;
            }
        }

        public static bool FileExists(string pchFile)
        {
            string path = PathOf(pchFile);
            return path != null && File.Exists(path);
        }

        /// <summary>The file's size in bytes, 0 for no file.</summary>
        public static int GetFileSize(string pchFile)
        {
            string path = PathOf(pchFile);
            return path != null && File.Exists(path) ? (int)new FileInfo(path).Length : 0;
        }

        public static bool FileDelete(string pchFile)
        {
            string path = PathOf(pchFile);
            if (path == null || !File.Exists(path))
            {
                return false;
            }
            File.Delete(path);
            return true;
        }
    }
}
