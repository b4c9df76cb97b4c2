/// <summary>
/// Holds a bindable warning text, empty at first; both update hooks do nothing.
/// </summary>
public class WarningVM : ViewModelBase
{
    public TBindableProperty<string> WarningText
    {
        get;
        private set;
    } = new TBindableProperty<string>("");

    protected override void OnValueChanged()
    {

    }

    protected override void UpdateProperties()
    {

    }
}
