/// <summary>
/// Declares plain enumerations for triggers, UI views, controls and events, tween settings and
/// sound object kinds; none sets explicit values, so each member's value is its zero-based
/// position, and only TweenMode and TweenValue sit inside the EasyTweener namespace.
/// </summary>
public enum TriggerState
{
    Enter,
    Stay,
    Exit
}
/// <summary>
/// Members run from 0 to 44 in order; inserting one mid-list shifts every later value, which breaks
/// any number already stored or serialized.
/// </summary>
public enum UIViewName
{
    BuffInfosBar,
    ComboView,
    ComboViewManager,
    GamingPanel,
    TrapControl,
    TrapInfoView,
    TrapOperationView,
    TrapSelectingView,
    PreparationView,
    LevelSelectingView,
    SettingPanel,
    TrapCard,
    DialogBox,
    PauseMenu,
    BuffIcon,
    Tips,
    EnemyIcon,
    EnemyIconBar,
    NextRoundTips,
    Tutorial,
    EditorMainMenu,
    LevelBaseInfoView,
    WarningTips,
    EditorCardsContent,
    LevelEditorPanel,
    TileCard,
    TileBrushToolUI,
    CameraToolUI,
    EnemyToolUI,
    RoundBuffView,
    EnemyGenInfoView,
    EnemyCard,
    BuffCard,
    BuffSettingView,
    TestLevelPanel,
    NewSettingPanel,
    TrapInfoDetailView,
    TrapCard2,
    Loading,
    Mask,
    SettlementPanel,
    AVGDialog,
    NewEnemyView,
    NewEnemySkillView,
    TrapUpgradeInfoView,
}
public enum UIViewType
{
    None,
    InfoPanel,
    CtrlViews,
    CtrlPanel,
    PopupWnd,
    Mask,
    ComboView,
    UIViewPool,
    Normal
}

public enum UIControlType
{
    None,
    Single,
    Stack,
    Multiple
}

public enum UIEvent
{
    InSetting, //打开设置界面，需要关闭
    Resume, //从暂停界面返回，需要返回上一级
    TrapSelectingView_ShowTrapInfo,
    EnemyShowCameraDone,
    EnemyShowStart,
    EnemyShowEnd,
    MaskEnd
}

namespace EasyTweener
{
    /// <summary>
    /// Code outside EasyTweener needs a using directive or a qualified name to reach these two
    /// enums.
    /// </summary>
    public enum TweenMode
    {
        Custom,
        Normal,
        Smooth,
        Parabola,
        Constant,
        Resilience
    }

    /// <summary>
    /// PositionX, PositionY and PositionZ come after the whole-vector and alpha values, so they are
    /// numbered 7 to 9.
    /// </summary>
    public enum TweenValue
    {
        Position,
        Scale,
        Rotation,
        Value,
        NumberRoll,
        CanvasGroupAlpha,
        ImageAlpha,
        PositionX,
        PositionY,
        PositionZ
    }
}

/// <summary>
/// Values run from None at 0 to AcousticTexture at 15.
/// </summary>
public enum WwiseObjectType
{
    None,
    AuxBus,
    Bus,
    Event,
    Folder,
    PhysicalFolder,
    Project,
    Soundbank,
    State,
    StateGroup,
    Switch,
    SwitchGroup,
    WorkUnit,
    GameParameter,
    Trigger,
    AcousticTexture
}
