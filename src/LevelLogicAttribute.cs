/// <summary>
/// Level values read through GlobalInfos.Get, which LevelLogicEvent.GetValue answers. Coins,
/// CurrentHealth, MaxHealth, MinVirtualObstacle and SettlementResult are the other spellings some
/// callers use, with the same values, so LevelLogic answers both. InGame tells whether a level is
/// being played.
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
    InGame,

    Coins = Coin,
    CurrentHealth = CurrentHp,
    MaxHealth = MaxHp,
    MinVirtualObstacle = VirtualObstacles,
    SettlementResult = Settlement
}
