/*
 * Edit tool that picks one tile object by left click and keeps a marker on it. Each frame Update
 * turns a click into a grid index through TerrainEditManager and stores the topmost filled layer
 * of that cell as the manager's SelectTile. It then moves and scales the marker onto that object,
 * or hides it at zero scale. Use shows the operation bar, and EndUse rolls back, hides the bar and
 * drops the selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class SelectTool : EditToolBase
{
    EditorTile[,] Tiles;

    private Transform m_SelectSign;

    /// <summary>
    /// Built on first access from a Resources prefab and kept afterwards; it starts at zero scale,
    /// so it is invisible until something is selected.
    /// </summary>
    private Transform SelectSign
    {
        get
        {
            if (m_SelectSign == null)
            {
                var temp = Resources.Load<GameObject>("Prefabs/TerrainEdit/Sign/SelectSign");
                m_SelectSign = GameObject.Instantiate(temp).transform;
                // m_SelectSign is already set here, so this access goes through the getter without
                // building a second marker.
                SelectSign.transform.localScale = Vector3.zero;
            }

            return m_SelectSign;
        }
    }

    public override void EndUse()
    {
        TSceneSingleton<TileOperationBarView>.Instance.Btn_Rollback();
        TSceneSingleton<TileOperationBarView>.Instance.gameObject.SetActive(false);
        TSceneSingleton<TerrainEditManager>.Instance.SelectTile = null;
        SelectSign.localScale = Vector3.zero;
    }

    public override void Update()
    {
        if (TSceneSingleton<EditInputManager>.Instance.checkClick((int)PointerEventData.InputButton.Left))
        {
            Tiles = TSceneSingleton<TerrainEditManager>.Instance.Tiles;
            Vector2Int index = TSceneSingleton<TerrainEditManager>.Instance.getClickIndex();
            // (-1, -1) is treated as a click that hit no cell, which clears the selection.
            if (index != Vector2Int.one * -1)
            {
                // Layers are tried top down: moving tile, then upper tile, then base tile; an
                // empty cell clears the selection and leaves SelectTilePos unchanged.
                if (Tiles[index.x, index.y].moveTile != null)
                {
                    TSceneSingleton<TerrainEditManager>.Instance.SelectTile = Tiles[index.x, index.y].moveTile.gameObject;
                    TSceneSingleton<TerrainEditManager>.Instance.SelectTilePos = index;
                }
                else if (Tiles[index.x, index.y].UpperTile != null)
                {
                    TSceneSingleton<TerrainEditManager>.Instance.SelectTile = Tiles[index.x, index.y].UpperTile;
                    TSceneSingleton<TerrainEditManager>.Instance.SelectTilePos = index;
                }
                else if (Tiles[index.x, index.y].BaseTile != null)
                {
                    TSceneSingleton<TerrainEditManager>.Instance.SelectTile = Tiles[index.x, index.y].BaseTile;
                    TSceneSingleton<TerrainEditManager>.Instance.SelectTilePos = index;
                }
                else
                {
                    TSceneSingleton<TerrainEditManager>.Instance.SelectTile = null;
                }
                Debug.Log("当前选取位置：" + index);
            }
            else
            {
                TSceneSingleton<TerrainEditManager>.Instance.SelectTile = null;
            }
        }

        // This runs every frame, clicked or not, so the marker follows a selected object that
        // moves and hides whenever SelectTile becomes null.
        if (TSceneSingleton<TerrainEditManager>.Instance.SelectTile != null)
        {
            SelectSign.transform.position = TSceneSingleton<TerrainEditManager>.Instance.SelectTile.transform.position;
            // The marker is scaled evenly by the manager's Size, so a Size of 2 gives a scale of
            // (2, 2, 2).
            SelectSign.transform.localScale = Vector3.one * TSceneSingleton<TerrainEditManager>.Instance.Size;
        }
        else
        {
            SelectSign.transform.localScale = Vector3.zero;       
        }
    }

    public override void Use()
    {
        TSceneSingleton<TileOperationBarView>.Instance.gameObject.SetActive(true);
    }
}
