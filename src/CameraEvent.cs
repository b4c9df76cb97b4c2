/// <summary>
/// Camera events, dispatched through EventManager.
/// </summary>
public enum CameraEvent
{
    SetOccupied,
    LevelCamera_Reset,
    LevelCamera_LockMovement,
    LevelCamera_GetCenter,
    LevelCamera_SetOrigin,
    LevelSelectorCamera_MoveToTarget,
    FinalKillCamera_Pause,
    FinalKillCamera_Continue
}
