/*
 * Lets the user pick the level camera's mode and store its current view as the origin. Two toggles
 * dispatch a restrictive or free camera-mode tool event when they turn on, and the Tab key
 * switches between them. A set button asks the level camera to take its current pose as origin,
 * then shows a warning tip for the result code it gets back.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraToolUI : UIView
{
    private Toggle restrictiveMode;
    private Toggle freeMode;
    protected override void InitOnce()
    {
        restrictiveMode = BindEventToToggle("CameraMode/Toggle-Restrictive", false, (isOn, toggle) =>
        {
            if (isOn)
            {
                ATool.DispatchEvent(ToolEvent.CameraTool_ToggleCameraMode, CameraMode.Restrictive);
            }
        });
        freeMode = BindEventToToggle("CameraMode/Toggle-Free", false, (isOn, toggle) =>
        {
            if (isOn)
            {
                ATool.DispatchEvent(ToolEvent.CameraTool_ToggleCameraMode, CameraMode.Free);
            }
        });

        BindEventToButton("Button-Set", () =>
        {
            // The handler writes a result code into resultType. 0 shows a success tip, 1 and 2
            // report that the camera's angle to the ground is too small or too large, and 3
            // reports that it is too close. Any other code shows no tip.
            EventManager.Instance.DispatchUniqueEvent(CameraEvent.LevelCamera_SetOrigin, out int resultType);
            switch (resultType)
            {
                case 0:
                    UIManager.Instance.OpenView(UIViewName.WarningTips, "设置成功");
                    break;
                case 1:
                    UIManager.Instance.OpenView(UIViewName.WarningTips, "设置失败：摄像机与地面夹角过小");
                    break;
                case 2:
                    UIManager.Instance.OpenView(UIViewName.WarningTips, "设置失败：摄像机与地面夹角过大");
                    break;
                case 3:
                    UIManager.Instance.OpenView(UIViewName.WarningTips, "设置失败：距离过近");
                    break;
            }
        });
    }

    protected override void Refresh()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            // Tab turns on whichever toggle is not the restrictive one that is already on. Setting
            // Toggle.isOn raises Unity's value-changed event, which lets the handlers bound above
            // send the mode event.
            if (restrictiveMode.isOn)
            {
                freeMode.isOn = true;
            }
            else
            {
                restrictiveMode.isOn = true;
            }
        }
    }
}
