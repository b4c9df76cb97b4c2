/// <summary>
/// Level values read through GlobalInfos.Get, which LevelLogicEvent.GetValue answers. LevelLogic
/// answers the first group; the second group holds the other spellings some callers ask for
/// (Coins, CurrentHealth, MaxHealth, MinVirtualObstacle, SettlementResult) and InGame, which are
/// separate values for now.
/// </summary>
public enum LevelLogicAttribute
{
    Coin,
    Score,
    CurrentHp,
    MaxHp,
    CurrentRound,
    TotalRound,
    VirtualObstacles,
    EnemyLeft,
    EnemyCount,
    EnemyBuffs,
    IsStart,
    IsOver,
    IsMapNoInteractable,
    Settlement,

    Coins,
    CurrentHealth,
    MaxHealth,
    MinVirtualObstacle,
    SettlementResult,
    InGame
}
