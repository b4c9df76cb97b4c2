using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The in-level menus: the pause menu and the settings panel (G13, G15).</summary>
    public class InLevelTests
    {
        [Fact]
        public void SettingsPanelWritesTheArchiveTheTextsAndTheVolumes()
        {
            using TestScene scene = new TestScene("editor");
            UIView panel = UIManager.Instance.OpenView(UIViewName.NewSettingPanel);
            Engine.Run(1f);
            TextMeshProUGUI title = panel.transform.Find("TitleText/Text (TMP)-SettingText").GetComponent<TextMeshProUGUI>();
            Assert.Equal("设置", title.text);

            // The pages are renamed to their view type on Awake, so the widgets are taken in order.
            Slider[] sliders = panel.GetComponentsInChildren<Slider>(true);
            panel.GetComponentInChildren<TMP_Dropdown>(true).value = (int)Language.English;
            sliders[1].value = 0.5f;
            sliders[2].value = 0.4f;
            Engine.Run(1f);

            SettingData data = DataArchive.Instance.SettingData;
            Assert.Equal(Language.English, data.Language);
            Assert.Equal(0.5f, data.Master_Volume);
            Assert.Equal(0.4f, data.BGM_Volume);
            Assert.Equal("Settings", title.text);
            Assert.Equal(0.2f, AudioManager.Instance.BgmAudioSource.volume, 3);

        }

        [Fact]
        public void PauseMenuOpensTheSettingsAndResumeClosesIt()
        {
            using TestScene scene = new TestScene("editor");
            UIView menu = UIManager.Instance.OpenView(UIViewName.PauseMenu);
            Engine.Run(0.5f);
            Assert.Equal("1-1", menu.transform.Find("TitleItem/Level").GetComponent<TextMeshProUGUI>().text);

            // The entries are renamed to their view type on Awake: Resume, Restart, Setting, LevelChoice.
            Transform container = menu.transform.Find("Container");
            container.GetChild(2).Find("Over").GetComponent<Button>().onClick.Invoke();
            Engine.Run(0.5f);
            Assert.True(Object.FindObjectOfType<SettingPanel>().IsActived);

            container.GetChild(0).Find("Over").GetComponent<Button>().onClick.Invoke();
            Engine.Run(0.5f);
            Assert.False(menu.IsActived);
        }
    }
}
