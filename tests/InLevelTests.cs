/*
 * Drives the in-level settings panel and pause menu in the editor and game scenes. It also plays
 * through starting a level, choosing traps, pausing, changing speed, restarting and returning to
 * level select. Widgets are reached by child index or hierarchy path, because the views rename
 * their children on Awake. Each step is followed by Engine.Run so that UI transitions and archive
 * events settle before the asserts. The last test checks that a right-drag still turns the level
 * camera once the trap selection is hidden.
 */
using System.Collections.Generic;
using Player;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The in-level menus: the pause menu and the settings panel.</summary>
    public class InLevelTests
    {
        [Fact]
        public void SettingsPanelWritesTheArchiveTheTextsAndTheVolumes()
        {
            using TestScene scene = new TestScene("editor");
            UIView panel = UIManager.Instance.OpenView(UIViewName.NewSettingPanel);
            Engine.Run(1f);
            // The title is read once here and asserted again after the language change. It starts
            // in the default language and switches when the dropdown is set to English.
            TextMeshProUGUI title = panel.transform.Find("TitleText/Text (TMP)-SettingText").GetComponent<TextMeshProUGUI>();
            Assert.Equal("设置", title.text);

            // The pages are renamed to their view type on Awake, so the widgets are taken in order.
            Slider[] sliders = panel.GetComponentsInChildren<Slider>(true);
            // Language.English is cast to int because the dropdown's value is an option index, so
            // the option order and the enum order must match.
            panel.GetComponentInChildren<TMP_Dropdown>(true).value = (int)Language.English;
            // sliders[0] is left alone. As the SettingData asserts show, index 1 drives master
            // volume and index 2 drives BGM volume.
            sliders[1].value = 0.5f;
            sliders[2].value = 0.4f;
            Engine.Run(1f);

            SettingData data = DataArchive.Instance.SettingData;
            Assert.Equal(Language.English, data.Language);
            Assert.Equal(0.5f, data.Master_Volume);
            Assert.Equal(0.4f, data.BGM_Volume);
            Assert.Equal("Settings", title.text);
            // 0.2 is master 0.5 times BGM 0.4, so the BGM source's volume is the product of the
            // two sliders.
            Assert.Equal(0.2f, AudioManager.Instance.BgmAudioSource.volume, 3);

        }

        [Fact]
        public void SettingsSwitchesReachTheArchiveWithTheirEventsAndResetRestoresTheDefaults()
        {
            using TestScene scene = new TestScene("game");
            Engine.Run(1f);
            UIView panel = UIManager.Instance.OpenView(UIViewName.NewSettingPanel);
            Engine.Run(1f);
            List<bool> enemyEvents = new List<bool>();
            List<float> masterEvents = new List<float>();
            // The method group Add is wrapped as Action<bool>. A handler whose type does not match
            // the dispatched payload is skipped, so this type must match the event.
            System.Action<bool> onEnemy = enemyEvents.Add;
            // The master-volume event carries the old and the new value, and only the new one is
            // recorded.
            System.Action<float, float> onMaster = (oldValue, newValue) => masterEvents.Add(newValue);
            EventManager.Instance.AddEventListener(DataArchiveEvent.EnemyEffectEvent, onEnemy);
            EventManager.Instance.AddEventListener(DataArchiveEvent.MasterVolumeEvent, onMaster);

            // The switches' toggles in row order: enemy, environment, trap effects.
            Toggle[] switches = panel.GetComponentsInChildren<Toggle>(true);
            Slider[] sliders = panel.GetComponentsInChildren<Slider>(true);
            // Switches 0 and 2 are turned off, and index 1, the environment effect, stays on.
            switches[0].isOn = false;
            switches[2].isOn = false;
            sliders[1].value = 0.5f;
            Engine.Run(1f);
            SettingData data = DataArchive.Instance.SettingData;
            Assert.False(data.EnemyEffect);
            Assert.False(data.TrapEffect);
            Assert.True(data.EnvironmentEffect);
            // The enemy listener saw exactly one change, from the enemy switch, and none from the
            // trap switch.
            Assert.Equal(new List<bool> { false }, enemyEvents);
            Assert.Equal(new List<float> { 0.5f }, masterEvents);
            // With BGM at its default, the global volume equals the master value of 0.5.
            Assert.Equal(0.5f, AudioManager.Instance.GlobalVolume);

            // Reset returns each setting to its default and raises the events again, so each
            // listener receives a second value.
            panel.transform.Find("BottomPanel/Reset").GetComponent<Button>().onClick.Invoke();
            Engine.Run(1f);
            // The listeners are removed before the asserts, so a failing assert cannot leave them
            // registered on the EventManager singleton.
            EventManager.Instance.RemoveEventListener(DataArchiveEvent.EnemyEffectEvent, onEnemy);
            EventManager.Instance.RemoveEventListener(DataArchiveEvent.MasterVolumeEvent, onMaster);
            Assert.True(data.EnemyEffect);
            Assert.True(data.TrapEffect);
            Assert.Equal(1f, data.Master_Volume);
            Assert.Equal(1f, sliders[1].value);
            Assert.True(switches[0].isOn);
            Assert.Equal(new List<bool> { false, true }, enemyEvents);
            Assert.Equal(new List<float> { 0.5f, 1f }, masterEvents);
            Assert.Equal(1f, AudioManager.Instance.GlobalVolume);
            // Master 1 times BGM 1 gives a source volume of 1.
            Assert.Equal(1f, AudioManager.Instance.BgmAudioSource.volume, 3);
        }

        [Fact]
        public void PauseMenuOpensTheSettingsAndResumeClosesIt()
        {
            using TestScene scene = new TestScene("editor");
            UIView menu = UIManager.Instance.OpenView(UIViewName.PauseMenu);
            Engine.Run(0.5f);
            // In the editor scene the pause menu shows level 1-1.
            Assert.Equal("1-1", menu.transform.Find("TitleItem/Level").GetComponent<TextMeshProUGUI>().text);

            // The entries are renamed to their view type on Awake: Resume, Restart, Setting, LevelChoice.
            Transform container = menu.transform.Find("Container");
            // Child 2 is the Setting entry. Its Over child carries the button that opens the
            // settings panel.
            container.GetChild(2).Find("Over").GetComponent<Button>().onClick.Invoke();
            Engine.Run(0.5f);
            Assert.True(Object.FindObjectOfType<SettingPanel>().IsActived);

            // Child 0 is Resume, which closes the menu.
            container.GetChild(0).Find("Over").GetComponent<Button>().onClick.Invoke();
            Engine.Run(0.5f);
            Assert.False(menu.IsActived);
        }

        [Fact]
        public void PauseSpeedRestartAndBackToLevelSelectFromTheGamingPanel()
        {
            using TestScene scene = new TestScene("game");
            Commands commands = new Commands();
            // Commands runs typed script lines. Each Run returns true when the line was carried
            // out.
            Assert.True(commands.Run("click LevelSelector/Level1"));
            Assert.True(commands.Run("click Background/Button-StartLevel"));
            Engine.Run(2f);

            // Start needs one chosen trap; the cards are renamed to their view name.
            UIView selecting = Object.FindObjectOfType<TrapSelectingView>();
            Assert.True(selecting.IsActived);
            Button start = selecting.transform.Find("Button-Start").GetComponent<Button>();
            // With no trap chosen, Start leaves the selection view open.
            start.onClick.Invoke();
            Engine.Run(0.5f);
            Assert.True(selecting.IsActived);
            Transform content = selecting.transform.Find("Background/Scroll View/Viewport/Content");
            // Clicking the first card's Background trigger selects that trap. After that, Start
            // closes the selection and the gaming panel opens with exactly one trap card.
            content.GetChild(0).Find("Background").GetComponent<PointerEventTrigger>().OnClickHandler.Invoke();
            start.onClick.Invoke();
            Engine.Run(0.5f);
            Assert.False(selecting.IsActived);
            GamingPanel panel = Object.FindObjectOfType<GamingPanel>();
            Assert.True(panel.IsActived);
            Assert.True(Object.FindObjectOfType<PreparationView>().IsActived);
            Assert.Single(panel.transform.Find("BottomBar/TrapCreateBar").GetComponentsInChildren<TrapCard>());

            // The setting button pauses the level under the pause menu; Resume lets time run again.
            panel.transform.Find("Button-Setting").GetComponent<Button>().onClick.Invoke();
            Engine.Run(0.5f);
            PauseMenu menu = Object.FindObjectOfType<PauseMenu>();
            Assert.True(menu.IsActived);
            // The setting button pauses the game by setting the time scale to 0, and Resume sets
            // it back to 1.
            Assert.Equal(0f, Time.timeScale);
            Transform container = menu.transform.Find("Container");
            container.GetChild(0).Find("Over").GetComponent<Button>().onClick.Invoke();
            Engine.Run(0.5f);
            Assert.False(menu.IsActived);
            Assert.Equal(1f, Time.timeScale);

            // The speed control cycles 2x, 3x, 1x.
            Button accelerate = panel.transform.Find("Button-Accelerate").GetComponent<Button>();
            // Each press steps the scale factor from 1 to 2, then 3, then back to 1, and
            // Time.timeScale follows it.
            accelerate.onClick.Invoke();
            Assert.Equal(2f, TimeManager.Instance.ScaleFactor);
            Assert.Equal(2f, Time.timeScale);
            accelerate.onClick.Invoke();
            Assert.Equal(3f, TimeManager.Instance.ScaleFactor);
            accelerate.onClick.Invoke();
            Assert.Equal(1f, TimeManager.Instance.ScaleFactor);

            // Restart builds the level again from its trap selection.
            panel.transform.Find("Button-Setting").GetComponent<Button>().onClick.Invoke();
            Engine.Run(0.5f);
            // Child 1 is Restart. The container reference still belongs to the same pause menu,
            // which the setting button reopened.
            container.GetChild(1).Find("Over").GetComponent<Button>().onClick.Invoke();
            Engine.Run(2f);
            selecting = Object.FindObjectOfType<TrapSelectingView>();
            Assert.True(selecting.IsActived);
            // Restart removes the preparation view, but the level stays in game and trap selection
            // shows again.
            Assert.Null(Object.FindObjectOfType<PreparationView>());
            Assert.True(LevelManager.Instance.IsInGame);
            content.GetChild(0).Find("Background").GetComponent<PointerEventTrigger>().OnClickHandler.Invoke();
            selecting.transform.Find("Button-Start").GetComponent<Button>().onClick.Invoke();
            Engine.Run(0.5f);
            // The gaming panel is looked up afresh after the restart instead of reusing the
            // earlier reference.
            panel = Object.FindObjectOfType<GamingPanel>();
            Assert.True(panel.IsActived);

            // Back to level select from the pause menu.
            panel.transform.Find("Button-Setting").GetComponent<Button>().onClick.Invoke();
            Engine.Run(0.5f);
            menu = Object.FindObjectOfType<PauseMenu>();
            container = menu.transform.Find("Container");
            // Child 3 is LevelChoice. It leaves the level and brings back level select.
            container.GetChild(3).Find("Over").GetComponent<Button>().onClick.Invoke();
            Engine.Run(2f);
            Assert.True(Object.FindObjectOfType<LevelSelectingView>().IsActived);
            Assert.False(LevelManager.Instance.IsInGame);
            Assert.Null(Object.FindObjectOfType<PreparationView>());
        }

        [Fact]
        public void TheHiddenTrapSelectionLetsTheRightDragReachTheLevelCamera()
        {
            using TestScene scene = new TestScene("game");
            Commands commands = new Commands();
            // "wait 2" runs the engine for two seconds, and a [0] suffix picks one of several
            // objects with the same name.
            foreach (string line in new[] { "click LevelSelector/Level1", "click Background/Button-StartLevel", "wait 2",
                "click Content/TrapCard2[0]/Background", "click TrapSelectingView/Button-Start", "wait 1" })
            {
                // Results are not checked here. Only the camera turn at the end is asserted.
                commands.Run(line);
            }
            Quaternion before = Camera.main.transform.rotation;
            // A 140-pixel right-drag is made over 0.2 seconds.
            foreach (string line in new[] { "mouse 960 540", "press right", "mouse 1100 540", "wait 0.2", "release right" })
            {
                commands.Run(line);
            }
            // A turn of more than one degree shows that the drag reached the level camera past the
            // hidden selection view.
            Assert.True(Quaternion.Angle(before, Camera.main.transform.rotation) > 1f);
        }
    }
}
