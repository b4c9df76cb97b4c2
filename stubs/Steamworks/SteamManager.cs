// Stand-in for the SteamManager script that Steamworks.NET ships for a scene: it starts SteamAPI in
// Awake, runs the callbacks each Update and shuts down when destroyed; written for this project, not
// the library's code.
using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    private static SteamManager s_instance;

    private bool m_bInitialized;

    /// <summary>The live SteamManager; asking for it when there is none creates one on its own object.</summary>
    protected static SteamManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                return new GameObject("SteamManager").AddComponent<SteamManager>();
            }
            return s_instance;
        }
    }

    /// <summary>Whether SteamAPI started; creates the SteamManager if the scene has none.</summary>
    public static bool Initialized
    {
        get { return Instance.m_bInitialized; }
    }

    /// <summary>The first SteamManager is the one; a later one destroys its own object.</summary>
    protected virtual void Awake()
    {
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = SteamAPI.Init();
        if (!m_bInitialized)
        {
            Debug.LogError("[Steamworks.NET] SteamAPI.Init() failed.", this);
        }
    }

    protected virtual void OnEnable()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
    }

    protected virtual void OnDestroy()
    {
        if (s_instance != this)
        {
            return;
        }
        s_instance = null;
        if (m_bInitialized)
        {
            SteamAPI.Shutdown();
            m_bInitialized = false;
        }
    }

    protected virtual void Update()
    {
        if (m_bInitialized)
        {
            SteamAPI.RunCallbacks();
        }
    }
}
