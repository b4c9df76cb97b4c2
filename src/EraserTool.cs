/*
 * Erases whatever sits on top of the hovered cell on left click. Priority goes to the moving tile,
 * then the upper tile, then the end point sign, then the base tile. The eraser marker jumps to the
 * chosen object. A click then calls RemoveEndPoint if the end sign was chosen, or otherwise calls
 * DeleteTile with the layer found.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EraserTool : EditToolBase
{
    Transform m_SelectSign;
    /// <summary>
    /// This is the object picked this frame, or null when the cell is empty or off the grid. The
    /// marker's visibility depends on it.
    /// </summary>
    Transform selectTile;
    Transform SelectSign
    {
        get
        {
            if (m_SelectSign == null)
            {
                GameObject _go = Resources.Load<GameObject>("Prefabs/TerrainEdit/Sign/SelectSign_Eraser");
                m_SelectSign = GameObject.Instantiate(_go).transform;
                SelectSign.transform.localScale = Vector3.zero;
                _go = null;
            }
            return m_SelectSign;
        }
    }

    public override void EndUse()
    {
        SelectSign.localScale = Vector3.zero;
    }

    public override void Update()
    {
        bool isLeftClick = TSceneSingleton<EditInputManager>.Instance.checkClick();

        // Every case except the base tile counts as the Upper layer, so Upper is the default.
        TileLayer layer = TileLayer.Upper;
        Vector2Int index = TSceneSingleton<EditInputManager>.Instance.getClickIndex();
        if (index != Vector2Int.one * -1)
        {
            if (TSceneSingleton<TerrainEditManager>.Instance.Tiles[index.x, index.y].moveTile != null)
            {
                selectTile = TSceneSingleton<TerrainEditManager>.Instance.Tiles[index.x, index.y].moveTile.transform;
                layer = TileLayer.Upper;
            }
            else if (TSceneSingleton<TerrainEditManager>.Instance.Tiles[index.x, index.y].UpperTile != null)
            {
                selectTile = TSceneSingleton<TerrainEditManager>.Instance.Tiles[index.x, index.y].UpperTile.transform;
                layer = TileLayer.Upper;
            }
            else if (index == TSceneSingleton<TerrainEditManager>.Instance.EndPoint)
            {
                selectTile = TSceneSingleton<TerrainEditManager>.Instance.EndSign.transform;
                layer = TileLayer.Upper;
            }
            else if (TSceneSingleton<TerrainEditManager>.Instance.Tiles[index.x, index.y].BaseTile != null)
            {
                selectTile = TSceneSingleton<TerrainEditManager>.Instance.Tiles[index.x, index.y].BaseTile.transform;
                layer = TileLayer.Base;
            }
            else
            {
                selectTile = null;
            }
        }
        else
        {
            selectTile = null;
        }
        if (selectTile != null)
        {
            SelectSign.localScale = Vector3.one;
            SelectSign.position = selectTile.position;
        }
        else
        {
            SelectSign.localScale = Vector3.zero;
        }

        if (isLeftClick && selectTile != null)
        {
            // Comparing GameObjects tells whether the end sign was chosen. The end point goes
            // through RemoveEndPoint instead of DeleteTile.
            if (selectTile.gameObject == TSceneSingleton<TerrainEditManager>.Instance.EndSign)
            {
                TSceneSingleton<TerrainEditManager>.Instance.RemoveEndPoint();
                TSceneSingleton<TipManager>.Instance.AddTip("已移除终点");
            }
            else
            {
                TSceneSingleton<TerrainEditManager>.Instance.DeleteTile(index, layer);
            }
        }
    }
    public override void Use()
    {
    }
}
