/*
 * Paints the selected tile type continuously while the left mouse button is held over a grid cell.
 * Use locks camera panning and EndUse unlocks it, each with a tip. Each frame the cell under the
 * cursor is checked against the layer of the current tile mode. A sized marker is shown over cells
 * that qualify, and AddTile runs for them while the button stays down.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BrushTool : EditToolBase
{
    Transform m_SelectSign;
    Transform SelectSign
    {
        get
        {
            if (m_SelectSign == null)
            {
                // The brush marker is loaded and instantiated on first access, then kept at zero
                // scale until a cell qualifies.
                GameObject _go = Resources.Load<GameObject>("Prefabs/TerrainEdit/Sign/SelectSign_Brush");
                m_SelectSign = GameObject.Instantiate(_go).transform;
                SelectSign.transform.localScale = Vector3.zero;
                _go = null;
            }
            return m_SelectSign;
        }
    }

    /// <summary>
    /// (-1,-1) is the "nothing selectable" sentinel. getClickIndex uses the same value for a cursor
    /// off the grid.
    /// </summary>
    Vector2Int selectPos =
        Vector2Int.one * -1;

    public override void EndUse()
    {
        Camera.main.GetComponent<Editor_CameraController>().isLockTranslate = false;
        TSceneSingleton<TipManager>.Instance.AddTip("视角移动锁定解除");
        SelectSign.localScale = Vector3.zero;
    }

    public override void Update()
    {
        Vector2Int index = TSceneSingleton<EditInputManager>.Instance.getClickIndex();
        TileLayer _layer = TileLayer.Base;
        if (index != Vector2Int.one * -1)
        {
            EditorTile _tile = TSceneSingleton<TerrainEditManager>.Instance.Tiles[index.x, index.y];
            // In the Base layer modes (Road and Water), a cell qualifies only when it has no
            // UpperTile.
            if (TileModeTranslation.Mode2Layer(TSceneSingleton<TerrainEditManager>.Instance.currentTileMode) == TileLayer.Base)
            {
                _layer = TileLayer.Base;
                if (_tile.UpperTile == null)
                {
                    selectPos = index;
                }
                else
                {
                    selectPos = Vector2Int.one * -1;
                }
            }
            else
            {
                _layer = TileLayer.Upper;
                // In the Upper layer modes, a cell qualifies when either UpperTile or moveTile is
                // empty. It is rejected only when both are filled.
                if (_tile.UpperTile == null || _tile.moveTile == null)
                {
                    selectPos = index;
                }
                else
                {
                    selectPos = Vector2Int.one * -1;
                }
            }
        }
        else
        {
            selectPos = Vector2Int.one * -1;
        }

        if (selectPos != Vector2Int.one * -1)
        {
            SelectSign.localScale = Vector3.one * TSceneSingleton<TerrainEditManager>.Instance.Size;
            // On the upper layer the marker is raised by one tile Size, so it sits on top of the
            // base tile instead of inside it.
            SelectSign.position = TSceneSingleton<TerrainEditManager>.Instance.Tiles[index.x, index.y].TilePosition
                                                                       + (_layer == TileLayer.Base ? Vector3.zero : Vector3.up * TSceneSingleton<TerrainEditManager>.Instance.Size);
        }
        else
        {
            SelectSign.localScale = Vector3.zero;
        }

        // GetMouseButton is true on every frame the button is down, so dragging places a tile on
        // each valid cell passed. Clicks over UI elements are ignored.
        if (Input.GetMouseButton(0) && EventSystem.current.IsPointerOverGameObject() == false)
        {
            if (TSceneSingleton<TerrainEditManager>.Instance.currentTileID != -1)
            {
                if (selectPos != Vector2Int.one * -1)
                {
                    if (TSceneSingleton<TerrainEditManager>.Instance.isValid(index))
                    {
                        TSceneSingleton<TerrainEditManager>.Instance.AddTile(index);
                    }
                }
            }
            else
            {
                // With no tile chosen, this tip repeats on every frame the button stays held.
                TSceneSingleton<TipManager>.Instance.AddTip("未选择地块");
            }
        }
    }

    public override void Use()
    {
        Camera.main.GetComponent<Editor_CameraController>().isLockTranslate = true;
        TSceneSingleton<TipManager>.Instance.AddTip("视角移动已锁定");
    }
}
