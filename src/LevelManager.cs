using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

/// <summary>
/// Owns the level being played and the ways in and out of it: level select, loading a level behind
/// the loading view and the mask, restart, pause, and the trap test bench's virtual level. The
/// callers cover the screen with the mask before they leave a level; LoadMain and LoadLevel take
/// it away again once the next screen is built.
/// </summary>
public class LevelManager : TMonoSingleton<LevelManager>
{
    /// <summary>
    /// The scene object holding the level-select camera presets: one child per level, named
    /// "Level" plus the level ID ("Level1", "Level2", ...).
    /// </summary>
    private const string CameraPresetsName = "LevelSelectorCameraPresets";

    /// <summary>
    /// Share of the loading progress taken by the level's resources; building the level takes the
    /// rest.
    /// </summary>
    private const float ResourcesProgress = 0.9f;

    /// <summary>
    /// When set, a win opens the next level and the next mode of the won level.
    /// </summary>
    [SerializeField] private bool autoUnlock = true;

    private Coroutine tickRoutine;
    /// <summary>
    /// The base time scale in force when the level was paused, given back on resume.
    /// </summary>
    private float baseScaleBeforePause = 1f;

    /// <summary>
    /// The logic of the level being played, a VirtualLevelLogic on the trap test bench; null
    /// outside a level.
    /// </summary>
    public LevelLogic Logic { get; private set; }

    /// <summary>
    /// The current (or last) level, from 0: level ID minus one.
    /// </summary>
    public int CurrentLevelIndex { get; private set; }

    /// <summary>
    /// The mode picked on level select, used by the next level loaded.
    /// </summary>
    public LevelMode CurrentLevelMode { get; set; } = LevelMode.Easy;

    /// <summary>
    /// True from the moment a loaded level is built until it is left; the level's values can be
    /// read through GlobalInfos meanwhile.
    /// </summary>
    public bool IsInGame { get; private set; }

    public bool isPause { get; private set; }

    public bool AutoUnlock => autoUnlock;

    /// <summary>
    /// Progress of the level being loaded, from 0 to 1.
    /// </summary>
    public float Progress { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        TSingleton<EventManager>.Instance.AddEventListener(UIEvent.Resume, Resume);
        TSingleton<EventManager>.Instance.AddEventListener<SettlementResult>(LevelLogicEvent.GameOver, OnGameOver);
    }

    private void OnDestroy()
    {
        TSingleton<EventManager>.Instance.RemoveEventListener(UIEvent.Resume, Resume);
        TSingleton<EventManager>.Instance.RemoveEventListener<SettlementResult>(LevelLogicEvent.GameOver, OnGameOver);
    }

    /// <summary>
    /// Leaves any level and opens level select with its camera presets and level IDs, with the
    /// level-select music, then takes the mask away.
    /// </summary>
    public void LoadMain()
    {
        ClearLevel();
        TMonoSingleton<UIManager>.Instance.ClearStack(UIViewType.CtrlPanel);
        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.LevelSelectingView, GetLevelSelectingPackage());
        TMonoSingleton<AudioManager>.Instance.PlayBGM(AudioType.LevelSelection);
        HideMask();
    }

    /// <summary>
    /// Leaves any level and loads the level with the given index (its ID minus one).
    /// </summary>
    public void LoadLevel(int index)
    {
        ClearLevel();
        CurrentLevelIndex = index;
        StartCoroutine(Load(index + 1));
    }

    /// <summary>
    /// Loads the current level again from its start.
    /// </summary>
    public void Restart()
    {
        LoadLevel(CurrentLevelIndex);
    }

    /// <summary>
    /// Stops game time (base time scale 0, the speed factor kept) until Resume; pausing again while
    /// paused changes nothing.
    /// </summary>
    public void Pause()
    {
        if (isPause)
        {
            return;
        }
        isPause = true;
        baseScaleBeforePause = TMonoSingleton<TimeManager>.Instance.BaseScale;
        TMonoSingleton<TimeManager>.Instance.SetBaseTimeScale(0f);
        Logic?.OnPause();
    }

    /// <summary>
    /// Gives back the base time scale Pause took away; also runs on UIEvent.Resume.
    /// </summary>
    public void Resume()
    {
        if (!isPause)
        {
            return;
        }
        isPause = false;
        TMonoSingleton<TimeManager>.Instance.SetBaseTimeScale(baseScaleBeforePause);
        Logic?.OnResume();
    }

    /// <summary>
    /// Trap test bench: replaces the logic with a new VirtualLevelLogic of the current level,
    /// built on the editor's map.
    /// </summary>
    public void SetVirtualLogic()
    {
        ClearLevel();
        VirtualLevelLogic logic = new VirtualLevelLogic(CurrentLevelIndex + 1);
        Logic = logic;
        logic.Init();
    }

    /// <summary>
    /// Trap test bench: clears the virtual logic, if there is one, and drops it.
    /// </summary>
    public void ResetVirtualLogic()
    {
        if (Logic is VirtualLevelLogic logic)
        {
            logic.Clear();
            Logic = null;
        }
    }

    /// <summary>
    /// Shows the loading view while the level's resources load, then builds the level: its logic,
    /// its story dialogue if it has one, and the coroutine that runs it.
    /// </summary>
    private IEnumerator Load(int levelID)
    {
        Progress = 0f;
        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.Loading, levelID);
        yield return null;

        LevelInfo levelInfo = TSingleton<CfgManager>.Instance.GetTable<LevelInfoTable>().GetRecord(levelID);
        if (levelInfo.hasSceneResources)
        {
            List<object> keys = new List<object>();
            keys.AddRange(SceneResourcesRegistry.Instance.LevelCommonResources);
            keys.AddRange(SceneResourcesRegistry.Instance.GetLevelList(levelID));
            yield return StartCoroutine(TSingleton<AssetsManager>.Instance.LoadAssetToCacheCoroutine<Object>(keys,
                Addressables.MergeMode.Union, progress => Progress = progress * ResourcesProgress));
        }
        Progress = ResourcesProgress;
        yield return null;

        Logic = new LevelLogic(levelID);
        // The dialogue view waits for UIEvent.MaskEnd, sent once the mask is gone.
        if (levelInfo.AVGDialogID != 0)
        {
            Logic.InitAvg();
        }
        Logic.Init();
        // The music's wave variation starts over with the level.
        TMonoSingleton<AudioVariation>.Instance.ReStartAudio();
        IsInGame = true;
        tickRoutine = StartCoroutine(Logic.Tick());
        Progress = 1f;
        yield return null;

        TMonoSingleton<UIManager>.Instance.CloseView(UIViewName.Loading);
        TMonoSingleton<AudioManager>.Instance.PlayBGM(AudioType.ChooseTrap);
        HideMask();
    }

    /// <summary>
    /// Leaves the level being played: stops it, clears it and saves the archive, and gives game
    /// time back at normal speed. The trap bench's virtual logic is only reset.
    /// </summary>
    private void ClearLevel()
    {
        if (Logic is VirtualLevelLogic)
        {
            ResetVirtualLogic();
            return;
        }
        if (tickRoutine != null)
        {
            StopCoroutine(tickRoutine);
            tickRoutine = null;
        }
        if (Logic != null)
        {
            IsInGame = false;
            // The preparation view is a popup, which no stack clears.
            TMonoSingleton<UIManager>.Instance.CloseView(UIViewName.PreparationView);
            Logic.Clear();
            Logic = null;
            TSingleton<DataArchive>.Instance.Save();
        }
        // The final kill slows time through the speed factor, and game over pauses.
        isPause = false;
        TMonoSingleton<TimeManager>.Instance.SetBaseTimeScale(1f);
        TMonoSingleton<TimeManager>.Instance.SetTimeScaleFactor(1f);
    }

    /// <summary>
    /// Opens the mask in its hiding mode, which uncovers the screen, and sends UIEvent.MaskEnd when
    /// it is done. A mask still covering the screen is closed first, since an open view can't be
    /// opened again.
    /// </summary>
    private void HideMask()
    {
        TMonoSingleton<UIManager>.Instance.CloseView(UIViewName.Mask);
        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.Mask, false,
            () => TSingleton<EventManager>.Instance.DispatchEvent(UIEvent.MaskEnd));
    }

    /// <summary>
    /// Every level ID of LevelInfo in ascending order, each with the camera preset of the same name
    /// under the presets object of the scene.
    /// </summary>
    private LevelSelectingView.Package GetLevelSelectingPackage()
    {
        List<int> levelIDs = new List<int>();
        foreach (LevelInfo info in TSingleton<CfgManager>.Instance.GetTable<LevelInfoTable>())
        {
            levelIDs.Add(info.ID);
        }
        levelIDs.Sort();

        Transform presets = GameObject.Find(CameraPresetsName).transform;
        Transform[] cameraPresets = new Transform[levelIDs.Count];
        for (int i = 0; i < levelIDs.Count; i++)
        {
            cameraPresets[i] = presets.Find("Level" + levelIDs[i]);
        }
        return new LevelSelectingView.Package()
        {
            cameraPresets = cameraPresets,
            levelIDs = levelIDs.ToArray(),
        };
    }

    /// <summary>
    /// A won mode opens the next mode of the same level (a won Normal opens Hard); LevelLogic opens
    /// the next level itself. The archive is saved a frame later, once LevelLogic has recorded the
    /// score.
    /// </summary>
    private void OnGameOver(SettlementResult result)
    {
        if (result.IsWin && AutoUnlock && result.Mode < LevelMode.Hard)
        {
            TSingleton<DataArchive>.Instance.UnlockNewMode(result.Level, result.Mode + 1);
        }
        StartCoroutine(SaveNextFrame());
    }

    private IEnumerator SaveNextFrame()
    {
        yield return null;
        TSingleton<DataArchive>.Instance.Save();
    }
}
