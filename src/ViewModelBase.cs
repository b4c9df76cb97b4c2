/*
 * Marks a view model dirty when any public property implementing INotifyViewModel reports a
 * change. Update then calls OnValueChanged at most once per frame, before UpdateProperties, which
 * runs every frame.
 */
using System.Reflection;
using UnityEngine;

public abstract class ViewModelBase : MonoBehaviour
{
    protected virtual void Start()
    {
        //绑定Dirty回调
        foreach (var item in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (item.PropertyType.GetInterface(typeof(INotifyViewModel).Name) != null)
            {
                // A property holding null is skipped and never marks the model dirty.
                INotifyViewModel notifyProp = item.GetValue(this) as INotifyViewModel;
                notifyProp?.OnValueChanged(() => _isDirty = true);
            }
        }
    }

    bool _isDirty = false;
    protected virtual void Update()
    {
        if(_isDirty)
        {
            OnValueChanged();
            _isDirty = false;
        }
        UpdateProperties();
    }

    protected abstract void UpdateProperties();
    protected abstract void OnValueChanged();
}
