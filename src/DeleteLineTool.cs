/*
 * Highlights a whole row or column of the grid under the cursor and deletes it on left click.
 * Right click switches between row and column. The marker is the same LineSelector prefab as in
 * AddLineTool, but it is one unit thick and centred on the line with no side offset.
 */
using UnityEngine;

public class DeleteLineTool : EditToolBase
{
    Transform m_SelectSign;
    Transform SelectSign
    {
        get
        {
            if (m_SelectSign == null)
            {
                GameObject sign = Resources.Load<GameObject>("Prefabs/TerrainEdit/Sign/LineSelector");
                m_SelectSign = GameObject.Instantiate(sign).transform;
                SelectSign.transform.localScale = Vector3.zero;
                sign = null;
            }
            return m_SelectSign;
        }
    }

    bool m_isCol;


    public override void EndUse()
    {
        SelectSign.localScale = Vector3.zero;
    }

    public override void Update()
    {
        Vector2Int index = TSceneSingleton<EditInputManager>.Instance.getClickIndex();
        SelectSign.localScale = Vector3.zero;
        // If GetValidIndex changes the index, the cursor is off the grid, so the marker stays
        // hidden and clicks are ignored.
        if (index != TSceneSingleton<TerrainEditManager>.Instance.GetValidIndex(index))
        {
            return;
        }
        SelectSign.localScale = Vector3.one;

        Vector3 pos;
        if (m_isCol)
        {
            // Sum of the end tiles of the column along dimension 0; it is halved after the branch
            // to give the column's midpoint.
            pos = TSceneSingleton<TerrainEditManager>.Instance.Tiles[0, index.y].TilePosition + TSceneSingleton<TerrainEditManager>.Instance.Tiles[TSceneSingleton<TerrainEditManager>.Instance.Tiles.GetLength(0) - 1, index.y].TilePosition;
            SelectSign.localScale = new Vector3(1, TSceneSingleton<TerrainEditManager>.Instance.Tiles.GetLength(0), 1);
        }
        else
        {
            pos = TSceneSingleton<TerrainEditManager>.Instance.Tiles[index.x, 0].TilePosition + TSceneSingleton<TerrainEditManager>.Instance.Tiles[index.x, TSceneSingleton<TerrainEditManager>.Instance.Tiles.GetLength(1) - 1].TilePosition;
            SelectSign.localScale = new Vector3(TSceneSingleton<TerrainEditManager>.Instance.Tiles.GetLength(1), 1, 1);
        }
        pos /= 2;
        // The marker is lifted 1.6 above the tiles' midpoint height so that it shows above them.
        pos.y += 1.6f;
        SelectSign.position = pos;

        if (TSceneSingleton<EditInputManager>.Instance.checkClick(1))
        {
            m_isCol = !m_isCol;
        }

        if (TSceneSingleton<EditInputManager>.Instance.checkClick(0))
        {
            // A column deletes line index.y, and a row deletes line index.x.
            TSceneSingleton<TerrainEditManager>.Instance.DeleteLine(m_isCol, m_isCol ? index.y : index.x);
        }
    }

    public override void Use()
    {
    }
}
