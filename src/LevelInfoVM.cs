/// <summary>
/// Mirrors the running level's stats from GlobalInfos, LevelManager and TimeManager into bindable
/// properties whenever UpdateProperties runs. Outside a game it returns at once, so every property
/// keeps its last value. Health is formatted as "current/max", for example 7 and 10 give "7/10".
/// The level label always uses chapter 1 plus a one-based index, so CurrentLevelIndex 2 becomes
/// "1-3". The time scale is truncated to an int, so 1.5 becomes 1. Score and CurrentRound start at
/// −1, and the other properties at zero or empty.
/// </summary>
public class LevelInfoVM : ViewModelBase {
    public TBindableProperty<int> Coins { get; private set; } = new();
    public TBindableProperty<int> Score { get; private set; } = new(-1);
    public TBindableProperty<string> Health { get; private set; } = new("");
    public TBindableProperty<int> MaxHealth { get; private set; } = new();
    public TBindableProperty<int> CurrentRound { get; private set; } = new(-1);
    public TBindableProperty<int> TotalRound { get; private set; } = new();
    public TBindableProperty<string> LevelIndex { get; private set; } = new("");
    public TBindableProperty<int> TimeScaleFactor { get; private set; } = new();

    protected override void UpdateProperties()
    {
        if (!TMonoSingleton<LevelManager>.Instance.IsInGame) return;

        Coins.Value = GlobalInfos.Get<int>(LevelLogicAttribute.Coins);
        int score = GlobalInfos.Get<int>(LevelLogicAttribute.Score);

        Score.Value = score;
        MaxHealth.Value = GlobalInfos.Get<int>(LevelLogicAttribute.MaxHealth);
        CurrentRound.Value = GlobalInfos.Get<int>(LevelLogicAttribute.CurrentRound);
        TotalRound.Value = GlobalInfos.Get<int>(LevelLogicAttribute.TotalRound);
        int currentHealth = GlobalInfos.Get<int>(LevelLogicAttribute.CurrentHealth);
        Health.Value = $"{currentHealth}/{MaxHealth.Value}";
        LevelIndex.Value = $"1-{TMonoSingleton<LevelManager>.Instance.CurrentLevelIndex + 1}";
        TimeScaleFactor.Value = (int)TMonoSingleton<TimeManager>.Instance.ScaleFactor;
    }

    protected override void OnValueChanged() { }
}
