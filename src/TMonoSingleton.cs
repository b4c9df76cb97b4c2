using UnityEngine;

/// <summary>
/// Base of the MonoBehaviour singletons. Instance is the component registered in Awake, else one
/// found in the scene, else a new GameObject named after T carrying a newly added T.
/// </summary>
/// <typeparam name="T">The derived singleton component.</typeparam>
public abstract class TMonoSingleton<T> : MonoBehaviour where T : TMonoSingleton<T>
{
    private static T instance;

    /// <summary>
    /// The single instance; created on first use when the scene holds none.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Object.FindObjectOfType<T>();
            }
            if (instance == null)
            {
                // AddComponent runs Awake, which registers the new component.
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Registers this component as the instance. When another live instance is already
    /// registered, the first one is kept; overrides go on with their own set-up either way.
    /// </summary>
    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
        else if (instance != this)
        {
            Debug.LogWarningFormat("[{0}]: an instance already exists on '{1}', '{2}' is not registered.", typeof(T), instance.name, name);
        }
    }
}
