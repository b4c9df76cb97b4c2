/// <summary>
/// Events of the running level, dispatched through EventManager.
/// </summary>
public enum LevelLogicEvent
{
    StartLevel,
    GetValue,
    AddEnemy,
    InitEnemy,
    EndNewEnemyShow,
    NextRound,
    GameOver,
    DeactiveStartPoint
}
