/*
 * Previews a full row or column of the tile grid under the cursor and, on left click, asks
 * TerrainEditManager to add a line beside it. Right click flips between row and column, and Q
 * flips which side the new line goes. The LineSelector marker is created on first use and hidden
 * by scaling it to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AddLineTool : EditToolBase
{
    Transform m_SelectSign;
    Transform SelectSign
    {
        get
        {
            // The marker is instantiated on first access and reused after that; it starts at zero
            // scale, so it stays invisible until Update sizes it.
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
    bool m_isFont;

    public override void EndUse()
    {
        SelectSign.localScale = Vector3.zero;
    }

    public override void Update()
    {
        Vector2Int index = TSceneSingleton<EditInputManager>.Instance.getClickIndex();
        SelectSign.localScale = Vector3.zero;
        // Any index that GetValidIndex would change counts as off the grid, so the marker stays
        // hidden and no input is read this frame.
        if (index != TSceneSingleton<TerrainEditManager>.Instance.GetValidIndex(index))
        {
            return;
        }
        SelectSign.localScale = Vector3.one;

        Vector3 pos;
        if (m_isCol)
        {
            // This is the midpoint of the column's first and last tiles; tiles at x 0 and 9 give
            // 4.5. The result is then shifted half a unit to one side, depending on m_isFont.
            pos = TSceneSingleton<TerrainEditManager>.Instance.Tiles[0, index.y].TilePosition + TSceneSingleton<TerrainEditManager>.Instance.Tiles[TSceneSingleton<TerrainEditManager>.Instance.Tiles.GetLength(0) - 1, index.y].TilePosition;
            pos /= 2;
            pos += (m_isFont ? Vector3.left : Vector3.right) * 0.5f;
            SelectSign.localScale = new Vector3(0.2f, TSceneSingleton<TerrainEditManager>.Instance.Tiles.GetLength(0), 1);
        }
        else
        {
            pos = TSceneSingleton<TerrainEditManager>.Instance.Tiles[index.x, 0].TilePosition + TSceneSingleton<TerrainEditManager>.Instance.Tiles[index.x, TSceneSingleton<TerrainEditManager>.Instance.Tiles.GetLength(1) - 1].TilePosition;
            pos /= 2;
            pos += (m_isFont ? Vector3.forward : Vector3.back) * 0.5f;
            SelectSign.localScale = new Vector3(TSceneSingleton<TerrainEditManager>.Instance.Tiles.GetLength(1), 0.2f, 1);
        }
        pos.y += 1.52f;
        SelectSign.position = pos;

        // Both toggles are read after positioning, so the marker shows the new state from the next
        // frame.
        if (TSceneSingleton<EditInputManager>.Instance.checkClick(1))
        {
            m_isCol = !m_isCol;
        }
        if (Input.GetKeyDown(KeyCode.Q))
        {
            m_isFont = !m_isFont;
        }

        if (TSceneSingleton<EditInputManager>.Instance.checkClick(0))
        {
            // A column passes index.y as the line number, and a row passes index.x.
            TSceneSingleton<TerrainEditManager>.Instance.AddLine(m_isCol, m_isCol ? index.y : index.x, m_isFont);
        }
    }

    public override void Use()
    {
    }

}
