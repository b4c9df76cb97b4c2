using System;

/// <summary>
/// Base of the plain (non-MonoBehaviour) singletons. The instance is created on first access
/// through the derived class's parameterless constructor, which may be private, so the only
/// instance is the one handed out here.
/// </summary>
/// <typeparam name="T">The derived singleton class.</typeparam>
public abstract class TSingleton<T> where T : class
{
    private static T instance;

    /// <summary>
    /// The single instance, created lazily on the first read.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)Activator.CreateInstance(typeof(T), true);
            }
            return instance;
        }
    }
}
