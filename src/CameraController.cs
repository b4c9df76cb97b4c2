/*
 * Owns one instance of each camera mode, keyed by its concrete runtime type, and routes control to
 * whichever mode Use<T> selected last. Each frame the active mode is refreshed unless the occupied
 * flag is raised; that flag is set through the SetOccupied camera event. Raising the flag also
 * stops coroutines running on this component. Init<T> passes arguments to a mode without
 * activating it, so a mode can be configured before or after switching to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using RealScene.Level;

public class CameraController : TMonoSingleton<CameraController>
{
    public RenderTexture RenderTexture => texture;
    /// <summary>
    /// Camera.main resolves to an enabled camera tagged MainCamera, and every mode moves this one
    /// camera.
    /// </summary>
    public Camera MainCamera => Camera.main;
    public bool IsOccupied { get; private set; }

    //camera infos
    [SerializeField] private RenderTexture texture;

    [SerializeField] private LevelCamera levelCamera = new LevelCamera();
    [SerializeField] private LevelSelectorCamera levelSelectorCamera = new LevelSelectorCamera();
    [SerializeField] private FreeCamera freeCamera = new FreeCamera();
    [SerializeField] private FocusCamera focusCamera = new FocusCamera();
    [SerializeField] private FinalKillCamera finalKillCamera = new FinalKillCamera();

    private CameraBase currActiveCamera;
    private Dictionary<Type, CameraBase> cameraControlMethods = new Dictionary<Type, CameraBase>();

    private void Start()
    {
        TSingleton<EventManager>.Instance.AddEventListener<bool>(CameraEvent.SetOccupied, SetOccupied);
        TSingleton<EventManager>.Instance.AddEventListener<bool, bool>(CameraEvent.SetOccupied, SetOccupied);

        cameraControlMethods.Add(levelCamera.GetType(), levelCamera);
        cameraControlMethods.Add(levelSelectorCamera.GetType(), levelSelectorCamera);
        cameraControlMethods.Add(freeCamera.GetType(), freeCamera);
        cameraControlMethods.Add(focusCamera.GetType(), focusCamera);
        cameraControlMethods.Add(finalKillCamera.GetType(), finalKillCamera);
    }
    private void Update()
    {
        if (IsOccupied) return;

        currActiveCamera?.Refresh();
    }

    /// <summary>
    /// The lookup uses the exact type argument, so asking for a subclass or base class of a
    /// registered mode logs a message and returns null.
    /// </summary>
    private CameraBase GetCameraCtrl<T>() where T: CameraBase
    {
        Type type = typeof(T);
        if (!cameraControlMethods.ContainsKey(type))
        {
            Debug.LogFormat("[{0}] Cannot find camera control method: {1}", this.GetType(), type);
            return null;
        }

        return cameraControlMethods[type];
    }

    private void SetOccupied(bool isOccupied)
    {
        IsOccupied = isOccupied;
        bool flag = true;
        if (IsOccupied && flag)
        {
            StopAllCoroutines();
        }
    }
    /// <summary>
    /// In this two-argument form, the second flag decides whether raising the occupied state also
    /// stops coroutines; the one-argument form always stops them.
    /// </summary>
    private void SetOccupied(bool isOccupied, bool b)
    {
        IsOccupied = isOccupied;
        bool flag = b;
        if (IsOccupied && flag)
        {
            StopAllCoroutines();
        }
    }

    public void Init<T>(params object[] args) where T: CameraBase
    {
        var cameraCtrl = GetCameraCtrl<T>();
        cameraCtrl?.Init(args);
    }

    /// <summary>
    /// Switching to the mode that is already active skips the disable call, and SetActive(true)
    /// then does nothing because the mode is already active.
    /// </summary>
    public void Use<T>() where T: CameraBase
    {
        var methodBase = GetCameraCtrl<T>();

        if(currActiveCamera != null && methodBase != currActiveCamera)
        {
            currActiveCamera.SetActive(false);
        }

        currActiveCamera = methodBase;
        currActiveCamera.SetActive(true);
    }

    public void SetRenderTarget(bool useRenderTexture)
    {
        MainCamera.targetTexture = useRenderTexture? texture: null;
    }
}
