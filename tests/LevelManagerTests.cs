using System;
using System.IO;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>LevelManager's pause and resume of game time, and what a level's game over opens in the archive.</summary>
    public class LevelManagerTests
    {
        [Fact]
        public void PauseStopsTimeAndResumeGivesBackTheBaseScaleTimesTheSpeedFactor()
        {
            using TestScene scene = new TestScene();
            TimeManager.Instance.SetTimeScaleFactor(2f);

            LevelManager.Instance.Pause();
            // A second pause (a new enemy's introduction while paused) must not lose the scale.
            LevelManager.Instance.Pause();
            Assert.Equal(0f, Time.timeScale);
            Assert.True(LevelManager.Instance.isPause);

            LevelManager.Instance.Resume();
            Assert.Equal(2f, Time.timeScale);
            Assert.False(LevelManager.Instance.isPause);
        }

        [Fact]
        public void WinningNormalOpensTheNextLevelAndHardOfTheWonLevel()
        {
            using TestScene scene = Start();
            LevelManager.Instance.CurrentLevelMode = LevelMode.Normal;

            GameOver(new LevelLogic(1), true);

            Assert.True(DataArchive.Instance.GetLevelState(2, LevelMode.Easy).IsOpen);
            Assert.True(DataArchive.Instance.GetLevelState(2, LevelMode.Normal).IsOpen);
            Assert.False(DataArchive.Instance.GetLevelState(2, LevelMode.Hard).IsOpen);
            Assert.True(DataArchive.Instance.GetLevelState(1, LevelMode.Hard).IsOpen);
        }

        /// <summary>
        /// The editor scene (config tables and UI), a fresh archive with level 1 open, and a view to
        /// stand for the settlement panel game over opens, unless the registry has the real one.
        /// </summary>
        private static TestScene Start()
        {
            TestScene scene = new TestScene("editor");
            UIViewRegistry registry = UIViewRegistry.Instance;
            if (!registry.viewPathInfos.Exists(i => i.viewName == UIViewName.SettlementPanel))
            {
                AssetDatabase.AddCatalog(Path.Combine(AppContext.BaseDirectory, "TestAssets", "catalog.json"));
                registry.viewPathInfos.Add(new UIViewPathInfo(UIViewName.SettlementPanel, "Tests/SingleB.prefab"));
                typeof(UIViewRegistry).GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(registry, null);
                AssetsManager.Instance.LoadAssetToCacheAsync<GameObject>("Tests/SingleB.prefab", ok => Assert.True(ok));
            }
            DataArchive.Instance.Clear();
            DataArchive.Instance.UnlockNewLevel(1);
            return scene;
        }

        /// <summary>
        /// The end of a level as LevelLogic runs it once the last enemy is gone (a win) or the candy
        /// is eaten (a loss).
        /// </summary>
        private static void GameOver(LevelLogic logic, bool isWin)
        {
            typeof(LevelLogic).GetMethod("OnGameOver", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(logic, new object[] { isWin });
        }
    }
}
