using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// A value that views and view models bind to. Setting Value to something different runs every
/// listener with the old and the new value; setting an equal value does nothing, which is what
/// stops two-way bindings from looping.
/// </summary>
/// <typeparam name="T">Type of the value.</typeparam>
public class TBindableProperty<T> : INotifyViewModel
{
    private T value;

    private UnityAction<T, T> valueChanged;

    public TBindableProperty()
    {
    }

    public TBindableProperty(T initial)
    {
        value = initial;
    }

    /// <summary>
    /// The listeners run after the new value is stored, so reading Value inside them gives the new
    /// value.
    /// </summary>
    public T Value
    {
        get
        {
            return value;
        }
        set
        {
            if (EqualityComparer<T>.Default.Equals(this.value, value))
            {
                return;
            }
            T oldValue = this.value;
            this.value = value;
            valueChanged?.Invoke(oldValue, value);
        }
    }

    /// <summary>
    /// Adds a listener that receives (old value, new value) on every change.
    /// </summary>
    public void OnValueChanged(UnityAction<T, T> callback)
    {
        valueChanged += callback;
    }

    /// <summary>
    /// Adds a listener that only needs to know that the value changed.
    /// </summary>
    public void OnValueChanged(UnityAction callback)
    {
        if (callback != null)
        {
            valueChanged += (oldValue, newValue) => callback();
        }
    }

    /// <summary>
    /// The text of the value, so a binding that writes the property itself shows its value.
    /// </summary>
    public override string ToString()
    {
        return value == null ? string.Empty : value.ToString();
    }
}
