// Stand-in for Unity's Application: data paths come from the stand-in's settings; written for this project, not the engine's code.
using System;
using StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer = 13,
        WindowsPlayer = 2
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Raised by Quit; the start program stops its loop on it.</summary>
        public static event Action quitting;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static string dataPath
        {
            get { return Settings.DataPath; }
        }

        public static string persistentDataPath
        {
            get { return Settings.PersistentDataPath; }
        }

        public static bool isQuitting { get; private set; }

        public static void Quit()
        {
            isQuitting = true;
            quitting?.Invoke();
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
