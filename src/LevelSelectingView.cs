/*
 * Lets the player pick a level from the child LevelSelectorToggle components, choose a difficulty
 * mode, and start that level behind a mask view. InitOnce binds every toggle, button and text
 * once. Init then reads the Package from Datapacket, gives its level IDs to LevelDetailVM,
 * refreshes the selectors and points the camera at the preset for the current level index. The
 * handlers share their state through LevelDetailVM, whose LevelIndex and LevelMode drive both the
 * selectors and the hard-mode toggle. Init relies on levelSelectors, hardMode and levelDetailVM,
 * so it needs InitOnce to have run first.
 */
using UnityEngine.UI;
using RealScene.Level;

public class LevelSelectingView : UIView
{
    /// <summary>
    /// cameraPresets and levelIDs are indexed by the same level index as levelSelectors, so each
    /// needs at least one entry per selector toggle found under this view.
    /// </summary>
    public class Package
    {
        public UnityEngine.Transform[] cameraPresets;
        public int[] levelIDs;
    }

    private LevelSelectingView.Package args;
    private LevelSelectorToggle[] levelSelectors;
    private Toggle hardMode;
    private LevelDetailVM levelDetailVM;

    protected override void InitOnce()
    {
        levelSelectors = GetComponentsInChildren<LevelSelectorToggle>();

        for (var i = 0; i < levelSelectors.Length; ++i)
        {
            // A per-iteration copy, so each lambda keeps its own index instead of sharing the
            // single for-loop variable, which would end at levelSelectors.Length.
            var levelIndex = i;

            BindEventToToggle(levelSelectors[i].GetComponent<Toggle>(), false, (isOn, toggle) =>
            {
                // The highlight follows the toggle both ways, but only turning a toggle on moves
                // the camera and rechecks whether hard mode is open.
                levelSelectors[levelIndex].SetActive(isOn);
                if (!isOn) return;
                MoveCamera(levelIndex);
                UpdateHardModeToggle();
            });
        }

        levelDetailVM = GetComponent<LevelDetailVM>();

        var easyModePath = $"LevelInfoPanel/Background/ModeSelector/Toggle-Easy";
        var normalModePath = $"LevelInfoPanel/Background/ModeSelector/Toggle-Normal";
        var hardModePath = $"LevelInfoPanel/Background/ModeSelector/Toggle-Hard";
        BindEventToToggle(easyModePath, false,
            (isOn, toggle) => { ChangeLevelMode(isOn, toggle, LevelMode.Easy); });
        BindEventToToggle(normalModePath, false,
            (isOn, toggle) => { ChangeLevelMode(isOn, toggle, LevelMode.Normal); });
        hardMode = GetUIComponent<Toggle>(hardModePath);
        BindEventToToggle(hardMode, false, (isOn, toggle) => { ChangeLevelMode(isOn, toggle, LevelMode.Hard); });
        BindEventToButton("LevelInfoPanel/Background/Button-StartLevel",
            () =>
            {
                // Closing this view and loading the level happen only inside the callback handed
                // to OpenView for the mask view.
                TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.Mask, true,
                    () =>
                    {
                        TMonoSingleton<UIManager>.Instance.CloseView(this);
                        // LoadLevel gets the stored ID minus one: with levelIDs {3, 5} and
                        // LevelIndex 1, it loads 4.
                        TMonoSingleton<LevelManager>.Instance.LoadLevel(
                            args.levelIDs[levelDetailVM.LevelIndex.Value] - 1);
                    });
            });

        BindTMPTextToValue($"{easyModePath}/Text (TMP)", I18NViewModel.GetText("LevelMode_Easy"));
        BindTMPTextToValue($"{normalModePath}/Text (TMP)", I18NViewModel.GetText("LevelMode_Normal"));
        BindTMPTextToValue($"{hardModePath}/Text (TMP)", I18NViewModel.GetText("LevelMode_Hard"));

        BindTMPTextToValue("LevelInfoPanel/Background/Text (TMP)-HeightScoreText",
            I18NViewModel.GetText("LevelSelectingView_HeightScore"));

        BindTMPTextToValue("LevelInfoPanel/Background/Text (TMP)-RoundText",
            I18NViewModel.GetText("LevelSelectingView_Round"));

        BindTMPTextToValue("LevelInfoPanel/Background/Text (TMP)-LevelIndex", levelDetailVM.LevelIndexText);
        BindTMPTextToValue("LevelInfoPanel/Background/Text (TMP)-HeightScore", levelDetailVM.HeightScore);
        BindTMPTextToValue("LevelInfoPanel/Background/Text (TMP)-Round", levelDetailVM.Round);
        BindTMPTextToValue("LevelInfoPanel/Background/Text (TMP)-LevelDetail", levelDetailVM.LevelDescription);

        BindTMPTextToValue("LevelInfoPanel/Background/CandyRecord/Text (TMP)-TotalCandy", levelDetailVM.LevelMaxCandy);
        BindTMPTextToValue("LevelInfoPanel/Background/CandyRecord/Text (TMP)-LevelCandy", levelDetailVM.LevelCandy);

        BindTMPTextToValue("LevelSelector/LevelTotalCandy/Text (TMP)", levelDetailVM.TotalCandy);
    }

    protected override void Init()
    {
        // The cast throws if Datapacket is not a Package.
        args = (LevelSelectingView.Package) Datapacket;

        // This has to come before UpdateLevelSelectors and UpdateInfo, which read the IDs for the
        // current index.
        levelDetailVM.LevelIDs = args.levelIDs;
        UpdateLevelSelectors();

        // The camera starts at the preset for whatever LevelIndex holds when the view opens, not
        // at the first level.
        TMonoSingleton<CameraController>.Instance.Init<LevelSelectorCamera>(
            args.cameraPresets[levelDetailVM.LevelIndex.Value]);
        TMonoSingleton<CameraController>.Instance.Use<LevelSelectorCamera>();

        UpdateHardModeToggle();

        levelDetailVM.UpdateInfo();
    }

    private void MoveCamera(int levelIndex)
    {
        TSingleton<EventManager>.Instance.DispatchEvent(CameraEvent.LevelSelectorCamera_MoveToTarget,
            args.cameraPresets[levelIndex], out bool result);

        // LevelIndex is updated after the camera event is sent, and LevelDetailVM reads it when
        // the start button loads a level.
        levelDetailVM.LevelIndex.Value = levelIndex;
    }

    private void ChangeLevelMode(bool isOn, Toggle toggle, LevelMode mode)
    {
        // The offset is relative to the toggle's current position: turning on slides it 35 units
        // down, turning off slides it 35 units up.
        var direction = isOn ? UnityEngine.Vector3.down : UnityEngine.Vector3.up;
        direction *= 35;

        StartCoroutine(UIAnimation.FlyTo(toggle.transform, toggle.transform.position + direction, 200f));
        levelDetailVM.LevelMode.Value = mode;
        // Every selector is refreshed because its lock and finished state are read per mode.
        UpdateLevelSelectors();
    }

    private void UpdateLevelSelectors()
    {
        for (var i = 0; i < levelSelectors.Length; ++i)
        {
            levelSelectors[i].UpdateInfo(args.levelIDs[i], levelDetailVM.LevelMode.Value);
            // 视觉效果：当前选中的光圈保持常亮
            if (i == levelDetailVM.LevelIndex.Value) levelSelectors[i].SetActive(true);
        }
    }

    private void UpdateHardModeToggle()
    {
        // Whether hard mode can be chosen is checked per level, using the archived Hard state of
        // the selected level's ID. A closed level greys the toggle and makes it non-interactive.
        var level = TSingleton<DataArchive>.Instance.GetLevelState(args.levelIDs[levelDetailVM.LevelIndex.Value],
            LevelMode.Hard);
        UIUtilities.SetImageGray(hardMode.targetGraphic.gameObject, !level.IsOpen);
        hardMode.interactable = level.IsOpen;
    }
}
