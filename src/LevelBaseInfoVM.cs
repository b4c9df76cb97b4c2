/*
 * Holds bindable level id, width and length for the UI. Both update hooks are empty, so nothing
 * here fills or reacts to these values.
 */
using UnityEngine;

public class LevelBaseInfoVM : ViewModelBase
{
    public TBindableProperty<int> LevelID
    {
        get;
        private set;
    } = new TBindableProperty<int>();

    public TBindableProperty<int> LevelSize_Width
    {
        get;
        private set;
    } = new TBindableProperty<int>();

    public TBindableProperty<int> LevelSize_Length
    {
        get;
        private set;
    } = new TBindableProperty<int>();

    protected override void OnValueChanged()
    {

    }

    protected override void UpdateProperties()
    {

    }
}
