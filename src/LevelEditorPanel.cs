/*
 * Main level-editor panel with a tile tab and an enemy tab. Turning a tab on opens its tool UI
 * under this panel and activates the matching editor tool; turning it off deactivates the tool and
 * closes the UI. On Init the camera tool UI opens alongside and the tile tab is selected, and
 * Clear closes the camera UI again.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEditorPanel : UIView
{
    private Toggle tileTab;
    private Toggle enemyTab;

    protected override void InitOnce()
    {
        // On enable the UI is opened before the tool is activated; on disable the order is
        // reversed.
        tileTab = BindEventToToggle("Tabs/Toggle-Tile", false, (isOn, toggle) =>
        {
            if (isOn)
            {
                UIManager.Instance.OpenView(UIViewName.TileBrushToolUI, transform);
                LevelEditor.Instance.SetToolActive<TileBrushTool>(true);
            }
            else
            {
                LevelEditor.Instance.SetToolActive<TileBrushTool>(false);
                UIManager.Instance.CloseView(UIViewName.TileBrushToolUI);
            }
        });

        enemyTab = BindEventToToggle("Tabs/Toggle-Enemy", false, (isOn, toggle) =>
        {
            if (isOn)
            {
                UIManager.Instance.OpenView(UIViewName.EnemyToolUI, transform);
                LevelEditor.Instance.SetToolActive<EnemyTool>(true);
            }
            else
            {
                LevelEditor.Instance.SetToolActive<EnemyTool>(false);
                UIManager.Instance.CloseView(UIViewName.EnemyToolUI);
            }
        });

        BindEventToButton("Button-Save", () =>
        {
            // Save is sent through DispatchEvents, not the DispatchEvent used elsewhere in this
            // panel.
            ATool.DispatchEvents(ToolEvent.SaveData);
        });
    }

    protected override void Init()
    {
        // Setting isOn raises the toggle's change event, so opening the panel starts with the tile
        // brush UI and tool active.
        tileTab.isOn = true;
        UIManager.Instance.OpenView(UIViewName.CameraToolUI, transform);
    }

    protected override void Clear()
    {
        base.Clear();
        // Closes the camera UI that Init opened, so it does not outlive the panel.
        UIManager.Instance.CloseView(UIViewName.CameraToolUI);
    }
}
