/// <summary>
/// Sent by DataArchive when a setting changes.
/// </summary>
public enum DataArchiveEvent
{
    LanguageEvent,
    MasterVolumeEvent,
    BGMVolumeEvent,
    GameEffectVolumeEvent,
    UIEffectVolumeEvent,
    BrightnessEvent,
    DisplayModeEvent,
    ScreenScaleEvent,
    QualityEvent,
    EnemyEffectEvent,
    EnvironmentEffectEvent,
    TrapEffectEvent
}
