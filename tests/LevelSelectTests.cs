using System.Linq;
using Player;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's start: level select shows each level's record per mode and keeps Hard locked,
    /// Start covers the screen with the mask and loads the level behind the loading view.
    /// </summary>
    public class LevelSelectTests
    {
        private const string Panel = "LevelSelectingView/LevelInfoPanel/Background/";

        [Fact]
        public void LevelSelectShowsTheRecordOfEachModeAndKeepsHardLocked()
        {
            using TestScene scene = OpenLevelSelect();
            Commands commands = new Commands();

            Assert.True(commands.Run("click LevelSelector/Level1"));
            Assert.True(commands.Run("click ModeSelector/Toggle-Normal"));
            Engine.Run(0.5f);
            Assert.Equal("1-1", Text(Panel + "Text (TMP)-LevelIndex"));
            Assert.Equal("4200", Text(Panel + "Text (TMP)-HeightScore"));
            Assert.Equal("6", Text(Panel + "CandyRecord/Text (TMP)-LevelCandy"));
            Assert.Equal("10", Text(Panel + "CandyRecord/Text (TMP)-TotalCandy"));
            Assert.Equal("3", Text(Panel + "Text (TMP)-Round"));
            Assert.Equal(LevelMode.Normal, LevelManager.Instance.CurrentLevelMode);

            Assert.True(commands.Run("click ModeSelector/Toggle-Easy"));
            Engine.Run(0.5f);
            Assert.Equal("5000", Text(Panel + "Text (TMP)-HeightScore"));
            Assert.Equal("8", Text(Panel + "CandyRecord/Text (TMP)-LevelCandy"));
            Assert.Equal("8", Text("LevelSelectingView/LevelSelector/LevelTotalCandy/Text (TMP)"));
            Assert.Equal("1-1", Text("LevelSelectingView/LevelSelector/Level1/Text (TMP)-LevelIndex"));
            Assert.Equal("8", Text("LevelSelectingView/LevelSelector/Level1/Text (TMP)-Candy"));
            // Level 2 is not opened yet, so its toggle shows the lock and takes no clicks.
            Assert.False(Find("LevelSelectingView/LevelSelector/Level2").GetComponent<Toggle>().interactable);
            Assert.True(Find("LevelSelectingView/LevelSelector/Level2/Image-Lock").activeSelf);

            Toggle hard = Find(Panel + "ModeSelector/Toggle-Hard").GetComponent<Toggle>();
            Assert.False(hard.interactable);
            Assert.True(commands.Run("click ModeSelector/Toggle-Hard"));
            Assert.False(hard.isOn);
            Assert.Equal(LevelMode.Easy, LevelManager.Instance.CurrentLevelMode);
        }

        [Fact]
        public void StartCoversTheScreenWithTheMaskAndLoadsTheLevel()
        {
            using TestScene scene = OpenLevelSelect();
            Commands commands = new Commands();

            GameObject levelSelect = Find("LevelSelectingView");
            Assert.True(commands.Run("click Background/Button-StartLevel"));
            Assert.True(Find("MaskRoot/Mask").activeInHierarchy);
            // The level select closes and the level loads only once the mask has covered it.
            Assert.True(levelSelect.activeSelf);
            Engine.Run(1f);
            Assert.False(levelSelect.activeSelf);
            Assert.True(Find("MaskRoot/Mask").activeInHierarchy);
            // LoadLevel has opened the loading view (it may be closed again once the level is built).
            Assert.NotNull(levelSelect.transform.parent.parent.Find("MaskRoot/Loading"));
            Assert.Equal(LevelMode.Easy, LevelManager.Instance.CurrentLevelMode);
            Engine.Run(2f);
            Assert.True(LevelManager.Instance.IsInGame);
            Assert.NotNull(LevelManager.Instance.Logic);
        }

        [Fact]
        public void TheLoadingViewShowsItsProgressAndOneTipOfTheLevel()
        {
            using TestScene scene = OpenLevelSelect();

            LevelManager.Instance.LoadLevel(0);
            Engine.Step();
            Engine.Step();
            GameObject loading = Find("MaskRoot/Loading");
            Assert.True(loading.activeSelf);
            Assert.Equal("加载中...", Text("Loading/Processer/Process/Text"));
            Assert.Equal("小提示", Text("Loading/Tips/Title"));
            // The level's resources are loaded: 90 % of the progress.
            Assert.Equal(" 90%", Text("Loading/Processer/Process/Percent"));
            Assert.Equal(90f, loading.transform.Find("Processer").GetComponent<Slider>().value);
            // Tips_4 is shown from level 3 on.
            string[] tips = new[] { "Tips_1", "Tips_2", "Tips_3" }
                .Select(code => ViewModelManager.Instance.GetViewModel<I18NVM>().GetText(code).Value.text).ToArray();
            Assert.Contains(Text("Loading/Tips/Content"), tips);
        }

        /// <summary>
        /// The game scene with a fresh archive that has level 1 open and records in Easy and
        /// Normal, then level select as LevelManager opens it.
        /// </summary>
        private static TestScene OpenLevelSelect()
        {
            TestScene scene = new TestScene("game");
            DataArchive.Instance.Clear();
            DataArchive.Instance.UnlockNewLevel(1);
            DataArchive.Instance.SetLevelScore(1, LevelMode.Easy, 5000, 8);
            DataArchive.Instance.SetLevelScore(1, LevelMode.Normal, 4200, 6);
            LevelManager.Instance.LoadMain();
            // The mask uncovers level select and then closes.
            Engine.Run(2f);
            return scene;
        }

        private static GameObject Find(string path)
        {
            return Commands.FindObject(path);
        }

        private static string Text(string path)
        {
            return Find(path).GetComponent<TextMeshProUGUI>().text;
        }
    }
}
