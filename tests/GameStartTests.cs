/*
 * Drives the "game" scene and a bare test scene through Engine.Run to check several things: the
 * first screen, the saved archive, and how the archive recovers from a damaged or older file. It
 * also checks the level-select camera moves, the level camera's mouse and key controls, and a
 * clickable prop. DataArchive is a singleton. ForgetArchive clears its static field, so the next
 * DataArchive.Instance access reads GameData.sav again, and that is how a restart of the game is
 * imitated. Tests that change settings put the defaults back in a finally block, so a failing
 * assert still leaves default settings behind.
 */
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using RealScene.Level;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The game scene as the player starts it, its archive on disk, its cameras and its props.</summary>
    public class GameStartTests
    {
        private const string LevelSelectPath = "UIManager/UIGroup/CtrlPanelRoot/LevelSelectingView";

        /// <summary>Drops the archive held in memory, as a new run of the game would start without it.</summary>
        private static void ForgetArchive()
        {
            // Reflection finds the non-public static field named instance on the
            // TSingleton<DataArchive> base and sets it to null. The tests below rely on the next
            // Instance access reading the archive file again.
            typeof(TSingleton<DataArchive>).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        /// <summary>Gives the archive's settings back their defaults.</summary>
        private static void RestoreSettings()
        {
            // The defaults are applied to the live instance first, and only then is that instance
            // dropped.
            DataArchive.Instance.ResetSettingData(new SettingData());
            ForgetArchive();
        }

        private static string ArchivePath
        {
            // This is the file the archive is saved to and read from. The damaged-archive and
            // older-archive tests overwrite it directly.
            get { return Application.persistentDataPath + "/GameData.sav"; }
        }

        private static void Frames(int count)
        {
            // Each step advances the engine by one sixtieth of a second, so Frames(60) is one
            // simulated second and Frames(6) is a tenth of a second.
            for (int i = 0; i < count; i++)
            {
                Engine.Run(1f / 60f);
            }
        }

        [Fact]
        public void GameStartOpensLevelSelectWithOnlyTheFirstLevelOpen()
        {
            using TestScene scene = new TestScene("game");

            // The view is found by its full path in the UI hierarchy, so renaming any parent on
            // that path breaks this lookup.
            GameObject view = GameObject.Find(LevelSelectPath);
            Assert.NotNull(view);
            Assert.True(view.GetComponent<LevelSelectingView>().IsActived);
            Assert.True(DataArchive.Instance.GetLevelState(1, LevelMode.Easy).IsOpen);
            Assert.True(DataArchive.Instance.GetLevelState(1, LevelMode.Normal).IsOpen);
            Assert.False(DataArchive.Instance.GetLevelState(1, LevelMode.Hard).IsOpen);
            for (int level = 2; level <= 7; level++)
            {
                Assert.False(DataArchive.Instance.GetLevelState(level, LevelMode.Easy).IsOpen);
            }
            // At start the main camera sits exactly on the Level1 preset, so no camera move is
            // pending when level select opens.
            Transform level1 = GameObject.Find("LevelSelectorCameraPresets/Level1").transform;
            Assert.Equal(level1.position, Camera.main.transform.position);
        }

        [Fact]
        public void ASavedSettingIsThereWhenTheGameStartsAgain()
        {
            using TestScene scene = new TestScene("game");
            try
            {
                // A setting and a level unlock are both changed, so the restart below checks that
                // settings and level progress each survive.
                DataArchive.Instance.Master_Volume.Value = 0.3f;
                DataArchive.Instance.UnlockNewLevel(2);
                // Leaving the settings panel keeps the settings in the archive.
                UIView panel = UIManager.Instance.OpenView(UIViewName.NewSettingPanel);
                Engine.Run(1f);
                // Invoking onClick runs the button's listeners the way a click would, without any
                // pointer input.
                panel.transform.Find("BottomPanel/Exit").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

                // The persistent data folder is kept across Engine.Reset and set again afterwards,
                // so the second start reads the same GameData.sav the first one wrote.
                string folder = Settings.PersistentDataPath;
                Engine.Reset();
                ForgetArchive();
                Settings.PersistentDataPath = folder;
                // Building the scene again, with the archive singleton forgotten, imitates
                // launching the game a second time.
                Assert.True(Player.Scenes.Create("game"));
                Engine.Run(1f);

                // Both the reactive Master_Volume value and the SettingData field must read 0.3,
                // which shows the loaded settings reach both of them.
                Assert.Equal(0.3f, DataArchive.Instance.Master_Volume.Value);
                Assert.Equal(0.3f, DataArchive.Instance.SettingData.Master_Volume);
                // UnlockNewLevel(2) opened level 2 only, so after the reload level 3 is still
                // closed.
                Assert.True(DataArchive.Instance.GetLevelState(2, LevelMode.Easy).IsOpen);
                Assert.False(DataArchive.Instance.GetLevelState(3, LevelMode.Easy).IsOpen);
            }
            finally
            {
                RestoreSettings();
            }
        }

        [Fact]
        public void ADamagedArchiveGivesAFreshOneThatTheNextSaveReplacesItWith()
        {
            using TestScene scene = new TestScene();
            // These bytes cannot be read back as an archive, which gives a damaged file on disk.
            File.WriteAllBytes(ArchivePath, new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 });
            ForgetArchive();

            // After the failed read the archive falls back to a fresh one. It holds a single level
            // record with level 1 open on Easy, and it logs an error.
            Assert.Single(DataArchive.Instance.DataStorage.levelDatas);
            Assert.True(DataArchive.Instance.GetLevelState(1, LevelMode.Easy).IsOpen);
            Assert.Contains("Error: 存档获取失败!", scene.Log);

            // Saving overwrites the damaged file. Reading it back then succeeds and yields the
            // same single level record.
            Assert.True(DataArchive.Instance.Save());
            Assert.True(DataArchive.Instance.Read());
            Assert.Single(DataArchive.Instance.DataStorage.levelDatas);
        }

        [Fact]
        public void AnArchiveComesBackAsSavedAndFieldsItLacksTakeTheirDefaults()
        {
            using TestScene scene = new TestScene();
            try
            {
                // Forgetting first makes this test start from what is on disk, not from an
                // instance an earlier test left behind.
                ForgetArchive();
                // Hard on level 1 is closed at start, so it is unlocked before a score is written
                // into its state.
                DataArchive.Instance.UnlockNewMode(1, LevelMode.Hard);
                DataArchive.Instance.GetLevelState(1, LevelMode.Hard).Score = 120;
                DataArchive.Instance.DataStorage.EnemyRecord.Add(7);
                DataArchive.Instance.Language.Value = (Language)1;
                Assert.True(DataArchive.Instance.Save());
                ForgetArchive();

                Assert.Equal(120, DataArchive.Instance.GetLevelState(1, LevelMode.Hard).Score);
                // CheckIsNewEnemy gives false for 7 because enemy 7 went into the record before
                // saving.
                Assert.False(DataArchive.Instance.CheckIsNewEnemy(7));
                Assert.Equal((Language)1, DataArchive.Instance.DataStorage.settingData.Language);

                // An older archive, written before the enemy record and the settings were kept.
                using (FileStream file = new FileStream(ArchivePath, FileMode.Create))
                {
                    // OlderStorage serialises itself under the DataStorage type with only Version
                    // and levelDatas. That produces a file in an earlier shape without EnemyRecord
                    // or settingData.
                    new BinaryFormatter().Serialize(file, new OlderStorage());
                }
                ForgetArchive();
                // The log is cleared so that the error check below sees only this read.
                scene.Log.Clear();

                Assert.DoesNotContain("Error: 存档获取失败!", scene.Log);
                // Level 3's Easy score of 55 comes from the older file. The enemy record and the
                // settings are absent from it, so they get defaults instead of making the read
                // fail.
                Assert.Equal(55, DataArchive.Instance.GetLevelState(3, LevelMode.Easy).Score);
                Assert.Empty(DataArchive.Instance.DataStorage.EnemyRecord);
                Assert.NotNull(DataArchive.Instance.DataStorage.settingData);
            }
            finally
            {
                RestoreSettings();
            }
        }

        [Fact]
        public void LevelSelectMovesTheCameraToThePresetOfTheLevelPicked()
        {
            using TestScene scene = new TestScene("game");
            Transform level3 = GameObject.Find("LevelSelectorCameraPresets/Level3").transform;

            // The out argument moved is filled in by the dispatch and checked below, after the
            // move has had time to run.
            EventManager.Instance.DispatchEvent(CameraEvent.LevelSelectorCamera_MoveToTarget, level3, out bool moved);
            // Thirty frames are half a second. At that point the camera is still on its way, and
            // the following Engine.Run(1f) lets the move finish.
            Frames(30);
            Assert.NotEqual(level3.position, Camera.main.transform.position);
            Engine.Run(1f);

            Assert.True(moved);
            Assert.True(Vector3.Distance(level3.position, Camera.main.transform.position) < 0.001f);
            Assert.True(Quaternion.Angle(level3.rotation, Camera.main.transform.rotation) < 0.01f);
        }

        [Fact]
        public void TheLevelCameraRotatesZoomsPansAndResetsFromMouseAndKeys()
        {
            using TestScene scene = new TestScene("game");
            UIManager.Instance.CloseView(UIViewName.LevelSelectingView);
            // The level camera is initialised with -1 and a 10 by 10 bounds box centred at (5, 0,
            // -5), then made the active camera. The 1.5 seconds let it settle before its starting
            // pose is recorded.
            Bounds bounds = new Bounds(new Vector3(5f, 0f, -5f), new Vector3(10f, 1f, 10f));
            CameraController.Instance.Init<LevelCamera>(-1, bounds);
            CameraController.Instance.Use<LevelCamera>();
            Engine.Run(1.5f);
            Transform camera = Camera.main.transform;
            Transform center = GameObject.Find("Center").transform;
            Vector3 startPosition = camera.position;
            Quaternion startRotation = camera.rotation;
            // startDistance is the orbit radius, which both the right-drag turn and the left-drag
            // pan must keep.
            float startDistance = Vector3.Distance(camera.position, center.position);

            // Right drag: the camera turns about the centre at the same distance.
            InputState.SetMousePosition(900f, 500f);
            // A 100-pixel drag to the right, from x 900 to 1000, is made while the right button is
            // held.
            InputState.Press(KeyCode.Mouse1);
            Frames(1);
            InputState.SetMousePosition(1000f, 500f);
            Frames(1);
            InputState.Release(KeyCode.Mouse1);
            Frames(60);
            Assert.True(Quaternion.Angle(startRotation, camera.rotation) > 1f);
            // Equal with precision 3 compares to three decimal places, so the distance to Center
            // is unchanged by the turn.
            Assert.Equal(startDistance, Vector3.Distance(camera.position, center.position), 3);

            // The wheel zooms in, no nearer than the minimum distance.
            for (int i = 0; i < 30; i++)
            {
                // SetAxisForFrame feeds the scroll value for one frame only, so it is set again on
                // each of the 30 iterations.
                InputState.SetAxisForFrame("Mouse ScrollWheel", 1f);
                Frames(1);
            }
            Frames(60);
            float zoomed = Vector3.Distance(camera.position, center.position);
            Assert.True(zoomed < startDistance - 0.5f);
            // Thirty wheel steps bring the camera closer than startDistance minus 0.5, but the
            // distance never drops below 3.
            Assert.True(zoomed >= 3f - 0.001f);

            // Left drag: the centre moves and the camera with it.
            Vector3 centerBefore = center.position;
            InputState.Press(KeyCode.Mouse0);
            Frames(1);
            // The pointer moves by (-100, -100) pixels, from (1000, 500), where the right drag
            // left it, to (800, 400).
            InputState.SetMousePosition(800f, 400f);
            Frames(1);
            InputState.Release(KeyCode.Mouse0);
            Frames(60);
            Assert.True(Vector3.Distance(centerBefore, center.position) > 0.1f);
            // The zoomed distance survives the pan, which shows the camera moved together with the
            // centre.
            Assert.Equal(zoomed, Vector3.Distance(camera.position, center.position), 3);

            // Space eases back to the starting view.
            InputState.Press(KeyCode.Space);
            Frames(1);
            InputState.Release(KeyCode.Space);
            // One second is enough for the ease back to land within 0.001 units and 0.01 degrees
            // of the start.
            Engine.Run(1f);
            Assert.True(Vector3.Distance(startPosition, camera.position) < 0.001f);
            Assert.True(Quaternion.Angle(startRotation, camera.rotation) < 0.01f);
        }

        [Fact]
        public void ClickingThePropMakesItBounce()
        {
            using TestScene scene = new TestScene("game");
            // The mask uncovers the screen first; level select is left for the stage.
            Engine.Run(1f);
            UIManager.Instance.CloseView(UIViewName.LevelSelectingView);
            Transform prop = GameObject.Find("ClickableProp").transform;
            // The camera is placed 2 units up and 6 back from the prop and turned to face it, so
            // the screen centre falls on the prop.
            Camera.main.transform.position = prop.position + new Vector3(0f, 2f, -6f);
            Camera.main.transform.LookAt(prop);
            Vector3 rest = prop.localScale;

            InputState.SetMousePosition(Screen.width / 2f, Screen.height / 2f);
            InputState.Press(KeyCode.Mouse0);
            Frames(1);
            InputState.Release(KeyCode.Mouse0);
            // Six frames, a tenth of a second, into the bounce, the prop is taller and narrower
            // than at rest.
            Frames(6);
            Assert.True(prop.localScale.y > rest.y);
            Assert.True(prop.localScale.x < rest.x);

            Engine.Run(1.5f);
            // After 1.5 more seconds the scale is exactly back to rest, with no leftover from the
            // bounce.
            Assert.Equal(rest, prop.localScale);
        }

        /// <summary>Writes itself as a DataStorage that only had the version and the level records.</summary>
        [System.Serializable]
        private class OlderStorage : ISerializable
        {
            /// <summary>
            /// SetType makes the formatter record DataStorage as the type, so reading the file
            /// gives a DataStorage built from only the two entries added here.
            /// </summary>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.SetType(typeof(DataStorage));
                LevelData level = new LevelData { Level = 3 };
                // Level 3 holds Easy as open with a score of 55. These are the values the
                // older-archive test expects to read back.
                level.levelModeInfos.Add(LevelMode.Easy, new LevelModeData { IsOpen = true, Score = 55 });
                info.AddValue("Version", 999u);
                info.AddValue("levelDatas", new System.Collections.Generic.Dictionary<int, LevelData> { { 3, level } });
            }
        }
    }
}
