/// <summary>
/// The results of one finished level: LevelLogic fills them at game over and SettlementVM reads
/// them through GlobalInfos. A struct, so the field LevelLogic keeps is usable without being
/// created first, and every read hands out a copy.
/// </summary>
public struct SettlementResult
{
    public Grade Grade;
    public bool IsWin;
    /// <summary>
    /// The level ID, from 1.
    /// </summary>
    public int Level;
    public int Chapter;
    public int LeftCandyCount;
    public int ComboCount;
    public int NormalEnemyKillCount;
    public int EliteKillCount;
    /// <summary>
    /// The final score, the health bonus included.
    /// </summary>
    public int Score;
    public LevelMode Mode;
}
