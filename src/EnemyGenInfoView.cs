/*
 * Edits the enemy spawn queue of the selected start point. A tabbed catalog lists enemies from
 * EnemyInfoTable by type; clicking one appends an editable card to the queue and dispatches an add
 * event. Queue cards report remove, count and reorder actions as tool events keyed by the current
 * start point, using their sibling index as the queue position. Whenever
 * EnemyGenInfoVM.EnemyGenQueue changes, every queue card is closed and rebuilt from the new list
 * of id and count pairs. Because of this, the order of children under genQueueContent must match
 * the queue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyGenInfoView : UIView
{
    private Transform enemyCardsList;
    /// <summary>
    /// Height of the catalog panel, read once and used as the collapse distance.
    /// </summary>
    private float enemyCardsHeight;

    /// <summary>
    /// Vector3.zero marks "not yet captured"; the world position is recorded on the first collapse
    /// click.
    /// </summary>
    private Vector3 originPosition;
    private bool isCollapse = false;

    private Transform totalCardsContent;
    private List<UIView> enemyCards = new List<UIView>();

    private Transform genQueueContent;
    private List<UIView> enemyGenQueueCards = new List<UIView>();

    private StartPointVM startPointVM;
    private EnemyGenInfoVM enemyGenInfoVM;

    protected override void InitOnce()
    {
        startPointVM = GetComponent<StartPointVM>();
        enemyGenInfoVM = GetComponent<EnemyGenInfoVM>();

        enemyCardsList = GetUIComponent<Transform>("EnemyCardsList");
        enemyCardsHeight = (enemyCardsList as RectTransform).sizeDelta.y;
        BindEventToButton("EnemyCardsList/Button-Collapse", ToggleCollapse);

        totalCardsContent = GetUIComponent<Transform>("EnemyCardsList/Viewport/Content");
        genQueueContent = GetUIComponent<Transform>("EnemyGenInfo/Viewport/Content");

        for (int i = 1; i <= 3; ++i)
        {
            // The loop variable is copied so each tab handler keeps its own type number (1, 2 or
            // 3), not the value left after the loop.
            int temp = i;
            BindEventToToggle($"EnemyCardsList/Tabs/EditorCardToggle-{i}", false, (isOn, toggle) =>
            {
                if (isOn) { SwitchCards(temp); }
            });
        }

        this.BindTextToValue("EnemyGenInfo/Bottom/Text-StartPoint", startPointVM.CurrentStartPointIndex);
        this.BindTextToValue("EnemyGenInfo/Bottom/Text-EndPoint", enemyGenInfoVM.TargetIndexStr);
        this.TwoWayBindValueToInputField("EnemyGenInfo/Bottom/InputField", enemyGenInfoVM.GenSpeed);

        BindEventToButton($"EnemyGenInfo/Bottom/Button-Remove", () =>
        {
            ATool.DispatchEvent(ToolEvent.EnemyTool_RemoveEnemyGenInfo, startPointVM.CurrentStartPointIndex.Value);
        });

        BindEventToButton($"EnemyGenInfo/Bottom/Button-Clear", () =>
        {
            ATool.DispatchEvent(ToolEvent.EnemyTool_ClearEnemy, startPointVM.CurrentStartPointIndex.Value);

            CloseAllCardsInQueue();
        });

        BindEventToButton($"EnemyGenInfo/Bottom/Button-SetTarget", () =>
        {
            ATool.DispatchEvent(ToolEvent.EnemyTool_SelectingTargetPoint);
        });

        // Rebuilds the whole queue view on every change. A null list just leaves it empty. Each
        // pair gives the enemy id in Item1 and the count in Item2.
        enemyGenInfoVM.EnemyGenQueue.OnValueChanged((oldValue, newValue) =>
        {
            CloseAllCardsInQueue();
            if (newValue == null) { return; }
            foreach (var genInfo in newValue)
            {
                int id = genInfo.Item1;
                int count = genInfo.Item2;

                UIView card = null;
                card = UIManager.Instance.OpenView(UIViewName.EnemyCard, genQueueContent, new EnemyCard.Package()
                {
                    id = id,
                    count = count,
                    editable = true,
                    removeCardCB = GetRemoveCardCB(),
                    changeCountCB = GetChangeCountCB(),
                    dragCB = GetDragCB(),
                    endDragCB = GetEndDragCB()
                });

                enemyGenQueueCards.Add(card);
            }
        });
    }

    /// <summary>
    /// Pushes the current start point into the view model on each refresh, so the queue and target
    /// shown follow the start point selected elsewhere.
    /// </summary>
    protected override void Refresh()
    {
        enemyGenInfoVM.UpdateStartPoint(startPointVM.CurrentStartPointIndex.Value);
    }

    private void ToggleCollapse()
    {
        if (originPosition == Vector3.zero)
        {
            originPosition = enemyCardsList.position;
        }

        // When expanded, the target is the origin moved down by the panel height, and when
        // collapsed it is the origin itself. With a height of 200, the first click sends the panel
        // 200 units down and the second brings it back.
        Vector3 targetPosition = isCollapse ? originPosition : originPosition + Vector3.down * enemyCardsHeight;
        isCollapse = !isCollapse;

        // Cancels any FlyTo still running so two animations never move the panel at once.
        StopAllCoroutines();
        StartCoroutine(UIAnimation.FlyTo(enemyCardsList, targetPosition, 1000));
    }

    private void SwitchCards(int i)
    {
        foreach (var card in enemyCards)
        {
            UIManager.Instance.CloseView(card);
        }
        enemyCards.Clear();

        // Closes the previous tab's cards, then opens a non-editable card for each table row whose
        // Type equals the tab number.
        foreach (var item in CfgManager.Instance.GetTable<EnemyInfoTable>())
        {
            if (item.Type == i)
            {
                int id = item.ID;

                enemyCards.Add(UIManager.Instance.OpenView(UIViewName.EnemyCard, totalCardsContent, new EnemyCard.Package()
                {
                    id = id,
                    editable = false,
                    clickCB = GetClickCB(id)
                }));
            }
        }
    }

    private void CloseAllCardsInQueue()
    {
        foreach (var card in enemyGenQueueCards)
        {
            UIManager.Instance.CloseView(card);
        }
        enemyGenQueueCards.Clear();
    }

    /// <summary>
    /// Catalog click handler: appends an editable card for this enemy at the end of the queue view
    /// and tells the tool to add the enemy to the current start point.
    /// </summary>
    private System.Action GetClickCB(int id)
    {
        return () =>
        {
            UIView card = null;
            card = UIManager.Instance.OpenView(UIViewName.EnemyCard, genQueueContent, new EnemyCard.Package()
            {
                id = id,
                editable = true,
                removeCardCB = GetRemoveCardCB(),
                changeCountCB = GetChangeCountCB(),
                dragCB = GetDragCB(),
                endDragCB = GetEndDragCB()
            });
            enemyGenQueueCards.Add(card);
            ATool.DispatchEvent(ToolEvent.EnemyTool_AddEnemy, startPointVM.CurrentStartPointIndex.Value, id);
        };
    }

    private System.Action<UIView> GetRemoveCardCB()
    {
        return (card) =>
        {
            // The card's sibling index is used as the queue position. This is sent before the card
            // is closed so the index is still valid.
            int index = card.transform.GetSiblingIndex();
            ATool.DispatchEvent(ToolEvent.EnemyTool_RemoveEnemy, startPointVM.CurrentStartPointIndex.Value, index);

            enemyGenQueueCards.Remove(card);
            UIManager.Instance.CloseView(card);
        };
    }

    private System.Action<UIView, int> GetChangeCountCB()
    {
        return (card, newCount) =>
        {
            int index = card.transform.GetSiblingIndex();
            ATool.DispatchEvent(ToolEvent.EnemyTool_ModifyEnemyCount, startPointVM.CurrentStartPointIndex.Value, index, newCount);
        };
    }

    private System.Action<UIView, Transform> GetDragCB()
    {
        return (view, placeHolder) =>
        {
            // Compares the dragged card with the placeholder's neighbour on the side it is moving
            // towards. With the placeholder at 2 and the card dragged right past child 3's x, the
            // placeholder moves to index 3. Indices outside the row stop the check at the ends.
            bool forward = view.transform.position.x > placeHolder.position.x;
            int curIndex = placeHolder.GetSiblingIndex();
            int nextIndex = forward ? curIndex + 1 : curIndex - 1;
            if (nextIndex < 0 || nextIndex >= placeHolder.parent.childCount) { return; }
            Vector3 nextPos = genQueueContent.GetChild(nextIndex).position;
            if ((forward && view.transform.position.x > nextPos.x) || (!forward && view.transform.position.x < nextPos.x))
            {
                placeHolder.SetSiblingIndex(nextIndex);
            }
        };
    }

    private System.Action<int, int> GetEndDragCB()
    {
        return (oldIndex, newIndex) =>
        {
            // Sends the move as a reorder for the current start point; the card views have already
            // been reordered by EnemyCard.
            ATool.DispatchEvent(ToolEvent.EnemyTool_ReorderEnemy, startPointVM.CurrentStartPointIndex.Value, oldIndex, newIndex);
        };
    }
}
