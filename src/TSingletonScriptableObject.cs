using UnityEngine;

/// <summary>
/// Base of the ScriptableObject singletons. Instance is the loaded asset of type T (assets loaded
/// through Addressables included), kept until that asset is destroyed.
/// </summary>
/// <typeparam name="T">The derived asset class.</typeparam>
public abstract class TSingletonScriptableObject<T> : ScriptableObject where T : TSingletonScriptableObject<T>
{
    private static T instance;

    /// <summary>
    /// The loaded asset of type T, or null (with an error) when none is loaded yet.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                T[] assets = Resources.FindObjectsOfTypeAll<T>();
                instance = assets.Length > 0 ? assets[0] : null;
                if (instance == null)
                {
                    Debug.LogErrorFormat("[{0}]: no asset of this type is loaded.", typeof(T));
                }
            }
            return instance;
        }
    }
}
