using System;
using System.Collections.Generic;
using System.IO;
using StandIn;
using UnityEngine;

namespace Tests
{
    /// <summary>Starts a scene of the player on a fresh engine, with a temporary persistent data folder, and records the log.</summary>
    public sealed class TestScene : IDisposable
    {
        public readonly List<string> Log = new List<string>();

        public TestScene(string scene = null)
        {
            Engine.Reset();
            // The event hub outlives scenes: drop what a level left registered in an earlier test,
            // as LevelLogic.Clear does when a level is left.
            foreach (Enum levelEvent in new Enum[] { EnemyEvent.EnterTarget, EnemyEvent.EnemyDeath, TrapEvent.FinishSelectingTraps, LevelLogicEvent.StartLevel, LevelLogicEvent.GetValue, LevelLogicEvent.AddEnemy, LevelLogicEvent.EndNewEnemyShow, LevelLogicEvent.InitEnemy })
            {
                EventManager.Instance.RemoveEvent(levelEvent);
            }
            Settings.PersistentDataPath = Path.Combine(Path.GetTempPath(), "standin-tests-" + Guid.NewGuid().ToString("N"));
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
