/*
 * Places the currently chosen tile on a single left click, one cell per click. It shows a tip when
 * no tile type is chosen or isValid rejects the cell. The tool has no marker, so Use and EndUse
 * are empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NormalTool : EditToolBase
{
    public override void Use()
    {
    }

    public override void Update()
    {
        // The index is read only on a click. Off-grid clicks return (-1,-1) and are ignored
        // without a tip.
        if (TSceneSingleton<EditInputManager>.Instance.checkClick())
        {
            Vector2Int index = TSceneSingleton<EditInputManager>.Instance.getClickIndex();
            if (index != Vector2Int.one * -1)
            {
                if (TSceneSingleton<TerrainEditManager>.Instance.currentTileID != -1)
                {
                    if (TSceneSingleton<TerrainEditManager>.Instance.isValid(index))
                    {
                        TSceneSingleton<TerrainEditManager>.Instance.AddTile(index);
                    }
                    else
                    {
                        // Unlike BrushTool, which stays silent here, a rejected cell gives a tip
                        // so the user knows why nothing was placed.
                        TSceneSingleton<TipManager>.Instance.AddTip("该处无法放置");
                    }
                }
                else
                {
                    TSceneSingleton<TipManager>.Instance.AddTip("未选取地块");
                }
            }
        }
    }

    public override void EndUse()
    {
    }
}
