/// <summary>
/// Copies the end-of-level SettlementResult from GlobalInfos into bindable properties for the
/// results screen, but only when GetInfo is called and the level is over. Before that, GetInfo
/// returns without touching anything, so earlier values stay. GameState holds IsWin, CandyCount
/// holds the candies left, and EnemyKillCount counts normal enemies only, with elite kills kept
/// separately. The base refresh hooks are empty, so nothing else updates these values.
/// </summary>
public class SettlementVM : ViewModelBase {
    public TBindableProperty<bool> GameState { get; private set; } = new();
    public TBindableProperty<int> Chapter { get; private set; } = new();
    public TBindableProperty<int> Level { get; private set; } = new();
    public TBindableProperty<int> CandyCount { get; private set; } = new();
    public TBindableProperty<int> ComboCount { get; private set; } = new();
    public TBindableProperty<int> EnemyKillCount { get; private set; } = new();

    public TBindableProperty<int> EliteKillCount { get; private set; } = new();
    public TBindableProperty<int> Score { get; private set; } = new();
    public TBindableProperty<Grade> Grade { get; private set; } = new();

    protected override void OnValueChanged()
    {
    }

    protected override void UpdateProperties()
    {
    }
    public void GetInfo() {
        if (!GlobalInfos.Get<bool>(LevelLogicAttribute.IsOver)) return;
        SettlementResult settlementResult = GlobalInfos.Get<SettlementResult>(LevelLogicAttribute.SettlementResult);
        GameState.Value = settlementResult.IsWin;
        Level.Value = settlementResult.Level;
        Chapter.Value = settlementResult.Chapter;
        CandyCount.Value = settlementResult.LeftCandyCount;
        ComboCount.Value = settlementResult.ComboCount;
        EnemyKillCount.Value = settlementResult.NormalEnemyKillCount;
        Score.Value = settlementResult.Score;
        Grade.Value = settlementResult.Grade;
        EliteKillCount.Value=settlementResult.EliteKillCount;
    }
}
