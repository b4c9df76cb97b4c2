using UnityEngine;

/// <summary>
/// Base of the singletons that belong to one scene. Awake registers the instance; a subclass that
/// skips base.Awake is still found in the scene, inactive objects included. Nothing is created on
/// demand.
/// </summary>
/// <typeparam name="T">The derived singleton component.</typeparam>
public abstract class TSceneSingleton<T> : MonoBehaviour where T : TSceneSingleton<T>
{
    private static T instance;

    /// <summary>
    /// The registered instance, else the one in the scene, else null.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Object.FindObjectOfType<T>(true);
            }
            return instance;
        }
    }

    /// <summary>
    /// Registers this component as the scene's instance.
    /// </summary>
    protected virtual void Awake()
    {
        instance = this as T;
    }
}
