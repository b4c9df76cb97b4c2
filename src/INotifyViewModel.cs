using UnityEngine.Events;

/// <summary>
/// A view model property that reports changes of its value; ViewModelBase finds such properties by
/// reflection and subscribes to mark itself dirty.
/// </summary>
public interface INotifyViewModel
{
    /// <summary>
    /// Adds a callback run after every change of the value.
    /// </summary>
    void OnValueChanged(UnityAction callback);
}
