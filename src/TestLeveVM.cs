/// <summary>
/// Holds round and coin values for a test level. Its change hook formats CurrRound and TotalRound
/// into RoundStr as "current/total", and UpdateProperties reads nothing.
/// </summary>
public class TestLeveVM : ViewModelBase
{
    public TBindableProperty<string> RoundStr
    {
        get;
        private set;
    } = new TBindableProperty<string>("");

    public TBindableProperty<int> CurrRound
    {
        get;
        private set;
    } = new TBindableProperty<int>();

    public TBindableProperty<int> TotalRound
    {
        get;
        private set;
    } = new TBindableProperty<int>();

    public TBindableProperty<int> UsedCoins
    {
        get;
        private set;
    } = new TBindableProperty<int>();

    protected override void OnValueChanged()
    {
        RoundStr.Value = $"{CurrRound}/{TotalRound}";
    }

    protected override void UpdateProperties()
    {

    }
}
