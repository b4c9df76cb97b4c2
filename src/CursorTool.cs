/*
 * Samples the mouse on each refresh and publishes the result to other tools through events. It
 * reports the grid position and index under the cursor, whether the cursor is over UI, whether the
 * hovered cell changed, and a state for mouse buttons 0 and 1. Every getter only returns values
 * cached in _Refresh, so _Refresh must run each frame before the tools that query them. The button
 * state is a small state machine. A press gives ButtonDown, and a button held past that frame
 * becomes Drag even without movement. A release gives Click when short and still, otherwise
 * ButtonUp, and the following frame returns to Null.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public enum MouseState
{
    Null = 0,
    ButtonDown = 1,
    ButtonUp = 2,
    Click = 3,
    Drag = 4
}

public class CursorTool : ATool
{
    /// <summary>
    /// The arrays are indexed by mouse button, 0 and 1, matching UpdateMouseState's calls.
    /// </summary>
    private MouseState[] mouseState = new MouseState[2];
    private Vector2[] lastPressPosition = new Vector2[2];
    private float[] pressTimer = new float[2];
    private Vector3 pointingGridPos;
    private Vector2Int pointingGridIndex;
    private bool isOverUI;


    /// <summary>
    /// 上一次鼠标悬停的网格索引
    /// </summary>
    private Vector2Int lastIndex;

    /// <summary>
    /// 长按最小间隔，小于此间隔即为点击操作
    /// </summary>
    private const float pressTimeThreshold = .3f;

    /// <summary>
    /// 最小移动距离，不超过此距离的位移均视为点击操作
    /// </summary>
    private const float moveDistanceThreshold = .05f;

    protected override void _InitOnce(params object[] args)
    {
        RegisterEvent(ToolEvent.CursorTool_GetCurrGridPosition, LifecycleEventHandler(GetCurrGridPosition));
        RegisterEvent(ToolEvent.CursorTool_GetCurrGridIndex, LifecycleEventHandler(GetCurrGridIndex));
        RegisterEvent(ToolEvent.CursorTool_GetMouseState, LifecycleEventHandler(GetMouseState));
        RegisterEvent(ToolEvent.CursorTool_IsCursorMove_Index, LifecycleEventHandler(IsCursorMove_Index));
        RegisterEvent(ToolEvent.CursorTool_IsOverUI, LifecycleEventHandler(IsOverUI));
    }

    protected override void _OnEnable()
    {
        // These invalid markers keep a cell from before the tool was disabled from being reported.
        pointingGridPos = Vector3.negativeInfinity;
        pointingGridIndex = Vector2IntExt.Null;
    }

    protected override void _Refresh()
    {
        //Get Grid Position
        lastIndex = pointingGridIndex;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Vector3? destPos = (Vector3?)DispatchEvent(ToolEvent.MapTool_GetRaycastGridPosition, ray);

        // A missing or invalid hit resets both values to the same markers that _OnEnable uses.
        if (destPos == null || !((Vector3)destPos).IsValid())
        {
            pointingGridPos = Vector3.negativeInfinity;
            pointingGridIndex = Vector2IntExt.Null;

        }
        else
        {
            pointingGridPos = (Vector3)destPos;
            Vector2Int? index = (Vector2Int?)DispatchEvent(ToolEvent.MapTool_Position2GridIndex, pointingGridPos);
            // MapTool must reply with an index for any valid position, since the cast from
            // Vector2Int? needs a value.
            pointingGridIndex = (Vector2Int)index;
        }

        //Is Over UI
        isOverUI = UIUtilities.IsPointerOverUIObject(Input.mousePosition);


        //Refresh Mouse State
        UpdateMouseState(0);
        // lastIndex was captured at the top of _Refresh, before pointingGridIndex was recomputed,
        // so IsCursorMove_Index compares this frame with the previous one.
        UpdateMouseState(1);
    }

    private object IsCursorMove_Index(params object[] args)
    {
        // Also true when the hover moves onto or off the map, because the Null index counts as a
        // different cell.
        return lastIndex != pointingGridIndex;
    }

    private object IsOverUI(params object[] args)
    {
        return isOverUI;
    }

    private object GetCurrGridPosition(params object[] args)
    {
        return pointingGridPos;
    }

    private object GetCurrGridIndex(params object[] args)
    {
        return pointingGridIndex;
    }

    private object GetMouseState(params object[] args)
    {
        // args[0] must be a boxed int; an index other than 0 or 1 gets null.
        int btnIndex = (int)args[0];
        if(btnIndex < 0 || btnIndex > 1)
        {
            return null;
        }
        return mouseState[btnIndex];
    }

    private void UpdateMouseState(int buttonIndex)
    {
        if (Input.GetMouseButtonDown(buttonIndex))
        {
            // 鼠标按钮按下时设置状态为按钮按下
            mouseState[buttonIndex] = MouseState.ButtonDown;
            // 开始计时按下按钮的时间
            pressTimer[buttonIndex] = 0f;
            // The cast to Vector2 drops the z of Input.mousePosition, which the distance test does
            // not need.
            lastPressPosition[buttonIndex] = Input.mousePosition;
        }
        else if (mouseState[buttonIndex] == MouseState.ButtonDown || mouseState[buttonIndex] == MouseState.Drag)
        {
            // 更新按下的计时器
            pressTimer[buttonIndex] += Time.unscaledDeltaTime;

            // 如果鼠标按钮已经松开
            if (Input.GetMouseButtonUp(buttonIndex))
            {
                // 设置状态为按钮松开
                mouseState[buttonIndex] = MouseState.ButtonUp;

                // 如果计时时间小于点击时间阈值
                if (pressTimer[buttonIndex] < pressTimeThreshold)
                {
                    // 如果移动距离小于设定的移动阈值，设置状态为点击
                    if ((lastPressPosition[buttonIndex] - (Vector2)Input.mousePosition).sqrMagnitude < Mathf.Pow(Screen.width * moveDistanceThreshold, 2))
                    {
                        // On a screen 1920 pixels wide the limit is 1920 × 0.05 = 96 pixels,
                        // compared as squared lengths (9216). The press must also last under 0.3 s
                        // of unscaled time, so timeScale changes do not alter it.
                        mouseState[buttonIndex] = MouseState.Click;
                    }
                }
            }
            // 如果鼠标按钮仍未松开，设置状态为拖拽
            else
            {
                // Any frame with the button still held is Drag, whatever the distance moved.
                mouseState[buttonIndex] = MouseState.Drag;
            }
        }
        else
        {
            // 鼠标没有按钮按下，设置状态为空闲
            mouseState[buttonIndex] = MouseState.Null;
        }
    }
}
