/*
 * Switches the level editor between a restrictive level camera and a free camera, and turns lock
 * or unlock requests for the level camera into events. FreezeCamera and UnfreezeCamera only record
 * a pending request in lockMovement: 1 means lock, -1 means unlock and 0 means none. _Refresh
 * applies that request while in restrictive mode and then resets it. InitCamera must run first,
 * because it sets up both cameras from the map bounds. On disable the mode and pending request are
 * saved and the level camera is restored unlocked; on enable a saved mode is replayed.
 */
using UnityEngine;
using RealScene.Level;

public class CameraTool : ATool
{
    private CameraMode mode;
    private int lockMovement;

    private CameraMode tempMode;
    private int tempLock;

    protected override void _InitOnce(params object[] args)
    {
        RegisterEvent(ToolEvent.CameraTool_InitCamera, LifecycleEventHandler(InitCamera));
        RegisterEvent(ToolEvent.CameraTool_FreezeCamera, LifecycleEventHandler(FreezeCamera));
        RegisterEvent(ToolEvent.CameraTool_UnfreezeCamera, LifecycleEventHandler(UnfreezeCamera));
        RegisterEvent(ToolEvent.CameraTool_ToggleCameraMode, LifecycleEventHandler(ToggleCameraMode));

    }

    protected override void _OnEnable()
    {
        if (tempMode == CameraMode.Null)
        {
            return;
        }

        // ToggleCameraMode reads args[0], so the saved mode goes in as its single argument, and
        // the mode tip is shown again.
        ToggleCameraMode(tempMode);
        lockMovement = tempLock;
    }

    protected override void _OnDisable()
    {
        tempMode = mode;
        tempLock = lockMovement;

        // While this tool is off, the editor is always left on the level camera with movement
        // unlocked, whatever was active before; the dispatch's reply is discarded.
        CameraController.Instance.Use<LevelCamera>();
        EventManager.Instance.DispatchUniqueEvent(CameraEvent.LevelCamera_LockMovement, false, out bool _);
    }
    protected override void _Refresh()
    {
        // Requests are applied only in restrictive mode; in free mode lockMovement keeps its value
        // until the mode returns to restrictive.
        if(mode == CameraMode.Restrictive)
        {
            if (lockMovement == 1)
            {
                EventManager.Instance.DispatchUniqueEvent(CameraEvent.LevelCamera_LockMovement, true, out bool freeze);
                // freeze is the handler's reply, and the tip shows only when it is true.
                if (freeze)
                    UIManager.Instance.OpenView(UIViewName.WarningTips, "摄像机移动功能已锁定");
            }
            else if(lockMovement == -1)
            {
                EventManager.Instance.DispatchUniqueEvent(CameraEvent.LevelCamera_LockMovement, false, out bool unfreeze);
                if (unfreeze)
                    UIManager.Instance.OpenView(UIViewName.WarningTips, "摄像机移动功能已解锁");
            }
            // Resetting to 0 makes each freeze or unfreeze act once rather than every frame.
            lockMovement = 0;
        }
    }

    

    private object InitCamera(params object[] args)
    {
        // MapTool replies with the map bounds; null means there is nothing to fit the level camera
        // to, and both cameras stay uninitialised.
        Bounds? mapBoundingBox = (Bounds?)DispatchEvent(ToolEvent.MapTool_GetMapBoundingBox);
        if (mapBoundingBox == null)
        {
            Debug.Log("Init camera fail.");
            return null;
        }
        CameraController.Instance.Init<LevelCamera>(LevelEditor.Instance.LevelID, mapBoundingBox.Value);
        CameraController.Instance.Init<FreeCamera>();
        CameraController.Instance.Use<LevelCamera>();

        mode = CameraMode.Restrictive;

        lockMovement = 0;
        return null;
    }

    private object FreezeCamera(params object[] args)
    {

        lockMovement = 1;
        return null;
    }

    private object UnfreezeCamera(params object[] args)
    {

        lockMovement = -1;
        return null;
    }

    private object ToggleCameraMode(params object[] args)
    {
        // args[0] must be a boxed CameraMode; a value other than Restrictive or Free is stored but
        // switches no camera.
        mode = (CameraMode)args[0];
        switch (mode)
        {
            case CameraMode.Restrictive:
                {
                    CameraController.Instance.Use<LevelCamera>();
                    UIManager.Instance.OpenView(UIViewName.WarningTips, "摄像机模式：限制区域移动");
                    break;
                }
            case CameraMode.Free:
                {
                    CameraController.Instance.Use<FreeCamera>();
                    UIManager.Instance.OpenView(UIViewName.WarningTips, "摄像机模式：自由移动");
                    break;
                }

        }
        return null;
    }
}
