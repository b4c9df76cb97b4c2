/*
 * Registry of view model components on the manager's GameObject, keyed by their exact type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ViewModelManager : TMonoSingleton<ViewModelManager>
{
    private Dictionary<Type, ViewModelBase> VMRegistry = new Dictionary<Type, ViewModelBase>();

    public T GetViewModel<T>() where T : ViewModelBase
    {
        Type type = typeof(T);
        if (!VMRegistry.ContainsKey(type))
        {
            Debug.LogErrorFormat("[{0}]: View model '{1}' is not exist, please register first.", this.GetType(), type);
        }

        // An unregistered type is logged, and the dictionary lookup then throws
        // KeyNotFoundException.
        return VMRegistry[type] as T;
    }

    public void RegisterViewModel<T>() where T: ViewModelBase
    {
        Type type = typeof(T);
        if (!VMRegistry.ContainsKey(type))
        {
            T c = GetComponent<T>();
            // Reuses a component already on this GameObject, otherwise adds one; registering the
            // same type twice is ignored.
            VMRegistry.Add(type, c == null? gameObject.AddComponent<T>(): c);
        }
    }
}
