/// <summary>
/// Enemy events, dispatched through EventManager.
/// </summary>
public enum EnemyEvent
{
    EnemyDeath,
    EnterTarget,
    GenEnemy
}
