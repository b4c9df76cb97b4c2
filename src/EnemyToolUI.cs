/*
 * Panel of the enemy tool. A slider and buttons pick, remove and insert rounds through tool
 * events, a toggle opens or closes the buff settings view, and the test button starts a test run.
 * Each Refresh chooses what to show for the spawn tab. An invalid start point shows the tips
 * without the add button. A valid one without spawn info shows the tips with the add button. A
 * valid one with spawn info opens EnemyGenInfoView once and hides the tips. If the tab is off,
 * both are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 敌人编辑工具面板UI
/// </summary>
public class EnemyToolUI : UIView
{
    private RoundDataVM roundDataVM;
    private StartPointVM startPointVM;

    private GameObject tips;

    private Toggle enemyGenInfoTab;
    private UIView enemyGenInfoView;
    protected override void InitOnce()
    {
        roundDataVM = GetComponent<RoundDataVM>();
        startPointVM = GetComponent<StartPointVM>();

        // The slider's maximum follows the total round count, and its value is bound both ways to
        // the current round.
        BindSliderMaxToValue("TopLeft/Slider", roundDataVM.TotalRounds);
        this.BindTextToValue("TopLeft/Text-CurrentRound", roundDataVM.CurrentRound);
        TwoWayBindValueToSlider("TopLeft/Slider", roundDataVM.CurrentRound);

        BindEventToButton("TopLeft/Button-Test", () =>
        {
            // Map data is fetched before switching to test mode and passed as TestLevelPanel's
            // data packet, which its Init casts to MapData.
            object mapData = ATool.DispatchEvent(ToolEvent.MapTool_GetMapData);
            LevelEditor.Instance.SwitchEditorMode(EditorMode.Test);

            UIManager.Instance.OpenView(UIViewName.TestLevelPanel, mapData);
        });

        BindEventToButton("TopLeft/Buttons/Button-Remove", () =>
        {
            ATool.DispatchEvent(ToolEvent.EnemyTool_RemoveRound);
        });

        BindEventToButton("TopLeft/Buttons/Button-InsertBefore", () =>
        {
            // true inserts before the current round and false inserts after it.
            ATool.DispatchEvent(ToolEvent.EnemyTool_InsertRound, true);
        });

        BindEventToButton("TopLeft/Buttons/Button-InsertAfter", () =>
        {
            ATool.DispatchEvent(ToolEvent.EnemyTool_InsertRound, false);
        });

        BindEventToButton("Tips/EditorButton-AddEnemyGenInfo", () =>
        {
            ATool.DispatchEvent(ToolEvent.EnemyTool_AddEnemyGenInfo, startPointVM.CurrentStartPointIndex.Value);
        });

        tips = GetUIComponent<GameObject>("Tips");

        enemyGenInfoTab = GetUIComponent<Toggle>("ToolGroup/Toggle-GenEnemy");

        BindEventToToggle("ToolGroup/Toggle-RoundBuff", false, (isOn, toggle) =>
        {
            if (isOn) 
            {
                UIManager.Instance.OpenView(UIViewName.BuffSettingView, transform);
            }
            else
            {
                UIManager.Instance.CloseView(UIViewName.BuffSettingView);
            }
        });
    }

    protected override void Refresh()
    {
        if (enemyGenInfoTab.isOn)
        {
            Vector2Int startPointIndex = startPointVM.CurrentStartPointIndex.Value;
            if (startPointIndex.IsValid())
            {
                tips.SetActive(false);
                // The dispatch result is cast straight to bool, so the handler for this event must
                // return one.
                if((bool)ATool.DispatchEvent(ToolEvent.EnemyTool_HasEnemyGenInfo, startPointIndex))
                {
                    // The view is opened only if none is held, so repeated refreshes do not stack
                    // copies.
                    if (enemyGenInfoView == null) 
                    {
                        enemyGenInfoView = UIManager.Instance.OpenView(UIViewName.EnemyGenInfoView, transform);
                    }
                    HideTips();
                }
                else
                {
                    ShowTips(true);
                    CloseEnemyGenInfoView();
                }
            }
            else
            {
                ShowTips(false);
                CloseEnemyGenInfoView();
            }
        }
        else
        {
            HideTips();
            CloseEnemyGenInfoView();
        }
    }

    /// <summary>
    /// Clears the reference after closing so the next valid state opens a new view.
    /// </summary>
    private void CloseEnemyGenInfoView()
    {
        if (enemyGenInfoView == null) { return; }
        UIManager.Instance.CloseView(enemyGenInfoView);
        enemyGenInfoView = null;
    }

    private void HideTips()
    {
        tips.SetActive(false);
    }

    private void ShowTips(bool showAddBtn)
    {
        tips.SetActive(true);
        // The first child of the tips is shown only without the add button, and the second child
        // is the add button.
        tips.transform.GetChild(0).gameObject.SetActive(!showAddBtn);
        tips.transform.GetChild(1).gameObject.SetActive(showAddBtn);
    }
}
