using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts a scene of the player on a fresh engine, with temporary persistent data and Application.dataPath folders, and records the log.</summary>
    public sealed class TestScene : IDisposable
    {
        public readonly List<string> Log = new List<string>();

        public TestScene(string scene = null)
        {
            Engine.Reset();
            // The project's plain singletons outlive scenes; each test starts as a fresh run does.
            foreach (Type type in typeof(TSingleton<>).Assembly.GetTypes())
            {
                Type singleton = type.BaseType;
                if (singleton != null && singleton.IsGenericType && singleton.GetGenericTypeDefinition() == typeof(TSingleton<>))
                {
                    singleton.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                }
            }
            // So is the table where the level editor's tools register their events.
            ((System.Collections.IDictionary)typeof(ATool).GetField("eventsList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            // And the combo's digits, which a level loads.
            ComboViewManager.NumberSprites.Clear();
            Settings.PersistentDataPath = Path.Combine(Path.GetTempPath(), "standin-tests-" + Guid.NewGuid().ToString("N"));
            Settings.DataPath = Path.Combine(Settings.PersistentDataPath, "Assets");
            Application.logMessageReceived += Record;
            if (scene != null)
            {
                Xunit.Assert.True(Player.Scenes.Create(scene));
                Engine.Run(1f);
            }
        }

        private void Record(string condition, string stackTrace, LogType type)
        {
            Log.Add(type == LogType.Log ? condition : type + ": " + condition);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Record;
        }
    }
}
