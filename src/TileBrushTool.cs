/*
 * Drives tile painting in the editor: a semi-transparent preview tile follows the cursor's grid
 * position, and clicks or drags send place or clear requests to MapTool depending on the brush
 * flags. Pen, Brush and Eraser are bit flags combined in brushType, set and cleared through a tool
 * event that exists only while the tool is enabled. The camera stays frozen while Brush is set.
 * RotateTile turns the preview and tracks its quarter turns in rotateRec, which is sent with each
 * placement. Disabling the tool removes those handlers, unfreezes the camera and destroys the
 * preview.
 */
using System;
using UnityEngine;

public enum TileBrushType
{
    /// <summary>
    /// Each value is a separate bit, including None, so an empty brushType (0) is not None.
    /// </summary>
    None   = 1 << 0,
    Pen    = 1 << 1, // 单个trigger
    Brush  = 1 << 2, // 可拖拽trigger
    Eraser = 1 << 3, // 橡皮
}

public class TileBrushTool : ATool
{
    _Tile currTile;
    TileBrushType brushType;
    /// <summary>
    /// Quarter turns of the preview, kept in 0..3 and reset when a new tile is chosen.
    /// </summary>
    int rotateRec = 0;

    protected override void _InitOnce(params object[] args)
    {
        RegisterEvent(ToolEvent.GridTipsTool_CheckGridValid, LifecycleEventHandler(CheckGridValid));

        RegisterEvent(ToolEvent.TileBrushTool_GetCurrTileID, LifecycleEventHandler(GetCurrTileID));

        RegisterEvent(ToolEvent.TileBrushTool_RotateTile, LifecycleEventHandler(RotateTile));
    }
    
    protected override void _OnEnable()
    {
        RegisterEvent(ToolEvent.TileBrushTool_SetTileBrush, (args) => 
        {
            SetTileBrush((int)args[0]); return null;
        }
        );

        RegisterEvent(ToolEvent.TileBrushTool_SetBrushType, (args) => 
        { 
            if (args.Length != 2)
                return null;

            TileBrushType type  = (TileBrushType)args[0];
            bool          isSet = (bool)args[1];
            // Setting a flag ORs it in, and clearing masks it out, e.g. Pen|Eraser (10) with
            // Eraser cleared gives 10 & ~8 = 2.
            if (isSet)
                brushType |= type;
            else
                brushType = (TileBrushType)((int)brushType & ~(int)type);

            if (type == TileBrushType.Brush)
            {
                if (isSet)
                    DispatchEvent(ToolEvent.CameraTool_FreezeCamera);
                else
                    DispatchEvent(ToolEvent.CameraTool_UnfreezeCamera);
            }
            return null; 
            }
        );

        // Re-applies the camera freeze when Brush was still set from before the tool was disabled.
        if (brushType.Contains(TileBrushType.Brush))
        {
            DispatchEvent(ToolEvent.CameraTool_FreezeCamera);
        }
    }

    protected override void _OnDisable()
    {
        RemoveEvent(ToolEvent.TileBrushTool_SetTileBrush);
        RemoveEvent(ToolEvent.TileBrushTool_SetBrushType);
        DispatchEvent(ToolEvent.CameraTool_UnfreezeCamera);
        ClearTileBrush();
    }

    protected override void _Refresh() 
    { 
        // With no preview tile and no eraser there is nothing to do, so the non-eraser path below
        // always has a currTile.
        if (currTile == null && !brushType.Contains(TileBrushType.Eraser))
            return;
        
        UnityEngine.Vector3? position = (UnityEngine.Vector3?)DispatchEvent(ToolEvent.CursorTool_GetCurrGridPosition);

        if (!brushType.Contains(TileBrushType.Eraser))
        {
            if (!position.HasValue || !position.Value.IsValid())
            {
                SetTileBrushActive(false);
            }
            else
            {
                currTile.transform.position = position.Value;
                SetTileBrushActive(true);
            }
        }
        else
        {
            SetTileBrushActive(false);
        }

        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Delete))
        {
            ClearTileBrush();
        }

        // Mouse input over UI is ignored, but the preview still moves and Delete still clears it.
        if ((bool)DispatchEvent(ToolEvent.CursorTool_IsOverUI))
            return;

        MouseState state = (MouseState)DispatchEvent(ToolEvent.CursorTool_GetMouseState, 0);

        // With both Pen and Brush set, a click goes only to the Pen branch. Brush acts on button
        // down, and on a drag only when the cursor tool reports a move by index.
        if (brushType.Contains(TileBrushType.Pen) && state == MouseState.Click)
        {
            // A hidden preview, as on an invalid cursor cell, places nothing.
            if (!brushType.Contains(TileBrushType.Eraser) && currTile != null && currTile.gameObject.activeSelf)
            {
                DispatchEvent(ToolEvent.MapTool_SetTile, currTile, rotateRec);
                return;
            }
            else if (brushType.Contains(TileBrushType.Eraser) && position.HasValue)
            {
                // The eraser path reads position.Value only when the cursor has a grid position.
                DispatchEvent(ToolEvent.MapTool_ClearTile, position.Value);
                return;
            }
        }
        else if (brushType.Contains(TileBrushType.Brush))
        {
            bool isCursorMove = false;

            if (state == MouseState.Drag)
            {
                bool? flag = (bool?)DispatchEvent(ToolEvent.CursorTool_IsCursorMove_Index);

                if (flag != null && (bool)flag == true)
                    isCursorMove = true;
            }
            else if (state == MouseState.ButtonDown)
            {
                isCursorMove = true;
            }

            if (isCursorMove)
            {
                if (!brushType.Contains(TileBrushType.Eraser) && currTile != null && currTile.gameObject.activeSelf)
                {
                    DispatchEvent(ToolEvent.MapTool_SetTile, currTile, rotateRec);
                    return;
                }
                else if (brushType.Contains(TileBrushType.Eraser) && position.HasValue)
                {
                    DispatchEvent(ToolEvent.MapTool_ClearTile, position.Value);
                    return;
                }
            }
        }
    }

    object CheckGridValid(params object[] args)
    {
        // With no visible preview every cell counts as valid. Otherwise MapTool checks the
        // preview's placement.
        if (currTile != null && currTile.gameObject.activeSelf)
            return DispatchEvent(ToolEvent.MapTool_CheckTileValid, currTile);

        return true;
    }

    object GetCurrTileID(params object[] args)
    {
        if (currTile == null)
            return -1;

        return currTile.ID;
    }

    object RotateTile(params object[] args)
    {
        if (args.Length != 1)
            return null;

        if (currTile == null)
            return null;

        // true turns -90° about the up axis and counts +1, and false does the reverse. For
        // example, 3 + 1 wraps to 0, and 0 - 1 becomes 3.
        int dir = (bool)args[0] ? 1 : -1;

        currTile.transform.Rotate(UnityEngine.Vector3.up, -90 * dir);
        rotateRec = (rotateRec + dir);
        if (rotateRec < 0)
            rotateRec = 4 + rotateRec;
        else
            rotateRec = rotateRec % 4;

        return null;
    }

    #region [ Utility Methods ]

    public void SetTileBrush(int tileID)
    {
        if (currTile != null)
        {
            UnityEngine.Object.Destroy(currTile.gameObject);
            currTile = null;
        }

        // The old preview is destroyed first, and the new one comes from TileManager with a
        // prefixed name.
        currTile = TileManager.Instance.GetTile(tileID);
        currTile.gameObject.name = "Current Tile - " + currTile.gameObject.name;
        // Reading renderer.material gives each renderer its own material instance, so only the
        // preview changes. Blending is set to source alpha, depth writes are turned off, render
        // queue 3000 is Unity's Transparent queue, and _Color alpha drops to 0.3 where the
        // property exists.
        foreach (var renderer in currTile.gameObject.GetComponentsInChildren<UnityEngine.MeshRenderer>())
        {           
            // 设置材质的渲染模式为Transparent
            var material = renderer.material;
            material.SetFloat("_Mode", 2); // 2表示Transparent
            material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            material.SetInt("_ZWrite", 0);
            material.DisableKeyword("_ALPHATEST_ON");
            material.EnableKeyword("_ALPHABLEND_ON");
            material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
            material.renderQueue = 3000;

            // 设置颜色的alpha值
            if (renderer.material.HasProperty("_Color"))
            {
                UnityEngine.Color color = renderer.material.GetColor("_Color");
                color.a = 0.3f;
                renderer.material.SetColor("_Color", color);
            }
        }
        // A new tile starts unrotated, so the quarter-turn count restarts at 0.
        rotateRec = 0;
    }

    void ClearTileBrush()
    {
        if (currTile != null)
        {
            UnityEngine.Object.Destroy(currTile.gameObject);
            currTile = null;
        }
    }

    void SetTileBrushActive(bool isActive)
    {
        if (currTile == null)
            return;

        currTile.gameObject.SetActive(isActive);
    }

    #endregion
}
