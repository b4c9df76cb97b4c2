/*
 * Sets the level's single end point. It shows a marker one tile Size above the hovered cell, and
 * on click it runs PlaceEndPoint. That method rejects empty cells, cells with an upper tile and
 * water cells. It then records the new index on TerrainEditManager, clears the old end point cell
 * and replaces the old end sign with a copy of the hover marker.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EndPointTool : EditToolBase
{
    Transform m_SelectSign;
    Transform SelectSign
    {
        get
        {
            if (m_SelectSign == null)
            {
                GameObject _go = Resources.Load<GameObject>("Prefabs/TerrainEdit/Sign/SelectSign_EndPoint");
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
        Vector2Int index = TSceneSingleton<EditInputManager>.Instance.getClickIndex();
        // The click is read before the hover marker is positioned, but the marker is moved in this
        // same frame. This means PlaceEndPoint copies the marker at its position over the clicked
        // cell.
        bool _isClick = TSceneSingleton<EditInputManager>.Instance.checkClick();

        if (index != Vector2Int.one * -1)
        {
            SelectSign.position = TSceneSingleton<TerrainEditManager>.Instance.Tiles[index.x, index.y].TilePosition + Vector3.up * TSceneSingleton<TerrainEditManager>.Instance.Size;
            SelectSign.localScale = Vector3.one * TSceneSingleton<TerrainEditManager>.Instance.Size;
        }
        else
        {
            SelectSign.localScale = Vector3.zero;
        }

        if (_isClick && index != Vector2Int.one * -1)
        {
            PlaceEndPoint(index);
        }
    }
    public override void Use()
    {
    }

    private void PlaceEndPoint(Vector2Int v2)
    {
        // An empty cell is rejected before the prefab name is parsed, because parsing needs
        // BaseTile.
        if (TSceneSingleton<TerrainEditManager>.Instance.Tiles[v2.x, v2.y].BaseTile == null)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("该处还未设置地块");
            return;
        }
        string data = TSceneSingleton<TerrainEditManager>.Instance.Tiles[v2.x, v2.y].BaseTile.name.Replace("(Clone)", "");
        // The mode is read from the instance name. For example, "Road_3(Clone)" becomes "Road_3",
        // its first part "Road" becomes TileMode.Road. Enum.Parse throws if that part is not a
        // TileMode name.
        TileMode mode = (TileMode)System.Enum.Parse(typeof(TileMode), data.Split('_')[0]);

        if (TSceneSingleton<TerrainEditManager>.Instance.Tiles[v2.x, v2.y].UpperTile != null)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("不能设置墙体为终点");
            return;
        }
        else if (mode == TileMode.Water)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("不能设置水面为终点");
            return;
        }

        Vector2Int preEP = TSceneSingleton<TerrainEditManager>.Instance.EndPoint;
        TSceneSingleton<TerrainEditManager>.Instance.EndPoint = v2;
        // (-1,-1) means no end point was set before, so there is no earlier cell to clear.
        if (preEP != Vector2Int.one * -1)
        {
            TSceneSingleton<TerrainEditManager>.Instance.Tiles[preEP.x, preEP.y].UpperTile = null;
        }

        if (TSceneSingleton<TerrainEditManager>.Instance.EndSign != null)
        {
            GameObject.Destroy(TSceneSingleton<TerrainEditManager>.Instance.EndSign.gameObject);
        }
        // The new end sign is a clone of the hover marker, not the marker itself. The marker can
        // then keep following the cursor while the sign stays at the chosen cell.
        GameObject _go = GameObject.Instantiate(SelectSign.gameObject);
        _go.transform.position = SelectSign.position;
        _go.transform.localScale = SelectSign.localScale;
        TSceneSingleton<TerrainEditManager>.Instance.EndSign = _go;

        TSceneSingleton<TipManager>.Instance.AddTip("已设置终点");
    }
}
