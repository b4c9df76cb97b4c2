/*
 * Holds the editor's enemy wave data as a Rounds list of RoundInfo entries edited through events.
 * currRound is a 1-based pointer to the round that every per-round edit applies to. _Refresh
 * tracks the start-point tile last clicked. After SelectingTargetPoint it turns the next click on
 * a goal tile into that start point's target for the current round. Most handlers forward to the
 * current RoundInfo, or to its generator info for a start-point index, while removing a start
 * point or clearing a target walks every round. SaveData copies the rounds into roundData.
 * _InitOnce seeds one empty round, and RemoveRound refuses to go below one.
 */
using UnityEngine;
using static Rounds;


public class EnemyTool : ATool
{
    private RoundData roundData;
    private Rounds rounds;


    private Vector2Int currStartPointIndex = Vector2IntExt.Null;

    /// <summary>
    /// The list index is always currRound - 1, so this must stay between 1 and RoundInfos.Count for
    /// the handlers' indexing to succeed.
    /// </summary>
    private int currRound = 1;

    /// <summary>
    /// Set by SelectingTargetPoint, and cleared by the next click on a valid cell or by _OnDisable.
    /// </summary>
    private bool selectingTargetPoint = false;

    protected override void _InitOnce(params object[] args)
    {
        roundData = new RoundData();

        rounds = new Rounds();

        // The starting round gives currRound = 1 an existing entry to point at.
        rounds.RoundInfos.Add(new RoundInfo());

        RegisterEvent(ToolEvent.EnemyTool_GetTotalRounds, LifecycleEventHandler(GetTotalRounds));
        RegisterEvent(ToolEvent.EnemyTool_InsertRound, LifecycleEventHandler(InsertRound));
        RegisterEvent(ToolEvent.EnemyTool_RemoveRound, LifecycleEventHandler(RemoveRound));
        RegisterEvent(ToolEvent.EnemyTool_GetCurrentStartPointIndex, LifecycleEventHandler(GetCurrentStartPointIndex));
        RegisterEvent(ToolEvent.EnemyTool_SetCurrRound, LifecycleEventHandler(SetCurrRound));
        RegisterEvent(ToolEvent.EnemyTool_GetCurrRound, LifecycleEventHandler(GetCurrRound));
        RegisterEvent(ToolEvent.EnemyTool_SetCurrRoundInterval, LifecycleEventHandler(SetCurrRoundInterval));
        RegisterEvent(ToolEvent.EnemyTool_GetCurrRoundInterval, LifecycleEventHandler(GetCurrRoundInterval));

        RegisterEvent(ToolEvent.EnemyTool_HasEnemyGenInfo, LifecycleEventHandler(HasEnemyGenInfo));
        RegisterEvent(ToolEvent.EnemyTool_AddEnemyGenInfo, LifecycleEventHandler(AddEnemyGenInfo));
        RegisterEvent(ToolEvent.EnemyTool_RemoveEnemyGenInfo, LifecycleEventHandler(RemoveEnemyGenInfo));
        RegisterEvent(ToolEvent.EnemyTool_GetEnemyGenInfo, LifecycleEventHandler(GetEnemyGenInfo));
        RegisterEvent(ToolEvent.EnemyTool_SelectingTargetPoint, LifecycleEventHandler(SelectingTargetPoint));
        RegisterEvent(ToolEvent.EnemyTool_RemoveEnemy, LifecycleEventHandler(RemoveEnemy));
        RegisterEvent(ToolEvent.EnemyTool_ModifyEnemyCount, LifecycleEventHandler(ModifyEnemyCount));
        RegisterEvent(ToolEvent.EnemyTool_AddEnemy, LifecycleEventHandler(AddEnemy));
        RegisterEvent(ToolEvent.EnemyTool_ClearEnemy, LifecycleEventHandler(ClearEnemy));
        RegisterEvent(ToolEvent.EnemyTool_ReorderEnemy, LifecycleEventHandler(ReorderEnemy));

        RegisterEvent(ToolEvent.EnemyTool_GetBuffs, LifecycleEventHandler(GetBuffs));
        RegisterEvent(ToolEvent.EnemyTool_GetBuffsListCount, LifecycleEventHandler(GetBuffsListCount));
        RegisterEvent(ToolEvent.EnemyTool_IncreaseBuffs, LifecycleEventHandler(IncreaseBuffs));
        RegisterEvent(ToolEvent.EnemyTool_RemoveBuffs, LifecycleEventHandler(RemoveBuffs));
        RegisterEvent(ToolEvent.EnemyTool_AddBuff, LifecycleEventHandler(AddBuff));
        RegisterEvent(ToolEvent.EnemyTool_ChangeBuff, LifecycleEventHandler(ChangeBuff));
        RegisterEvent(ToolEvent.EnemyTool_RemoveBuff, LifecycleEventHandler(RemoveBuff));

        // These three are registered directly rather than through LifecycleEventHandler like the
        // handlers above.
        RegisterEvent(ToolEvent.EnemyTool_RemoveStartPoint, RemoveStartPoint);
        RegisterEvent(ToolEvent.EnemyTool_ClearTargetPoint, ClearTargetPoint);
        RegisterEvent(ToolEvent.SaveData, SaveData);
    }

    protected override void _OnDisable()
    {
        if (selectingTargetPoint)
        {
            UIManager.Instance.OpenView(UIViewName.WarningTips, $"取消选择终点");
        }

        selectingTargetPoint = false;
    }

    protected override void _Clear()
    {
        // Only roundData is dropped; rounds is kept, and GetTotalRounds then replies null because
        // it checks roundData.
        roundData = null;
    }

    protected override void _Refresh()
    {
        // Forgets the selected start point once MapTool no longer reports a StartPoint on that
        // cell.
        if (Vector2IntExt.IsValid(currStartPointIndex))
        {
            if (!(bool)DispatchEvent(ToolEvent.MapTool_CheckGridContainType, currStartPointIndex, _TileType.StartPoint))
            {
                currStartPointIndex = Vector2IntExt.Null;
            }
        }

        // Clicks over UI are ignored, so pressing editor buttons does not change the selection.
        if ((bool)DispatchEvent(ToolEvent.CursorTool_IsOverUI))
        {
            return;
        }

        // Only a completed Click of button 0 acts, not a press or drag; CursorTool always returns
        // a state for index 0, so the cast has a value.
        if (!((MouseState)DispatchEvent(ToolEvent.CursorTool_GetMouseState, 0)).Equals(MouseState.Click))
        {
            return;
        }

        Vector2Int? idx = (Vector2Int?)DispatchEvent(ToolEvent.CursorTool_GetCurrGridIndex);
        if (idx == null || !Vector2IntExt.IsValid((Vector2Int)idx))
        {
            return;
        }

        // The flag is cleared after any click on a valid cell, hit or miss, so each selection gets
        // exactly one try.
        if (selectingTargetPoint)
        {

            if (!Vector2IntExt.IsValid(currStartPointIndex))
            {
                Debug.Log("起点错误");
            }
            else if ((bool)DispatchEvent(ToolEvent.MapTool_CheckGridContainType, (Vector2Int)idx, _TileType.GoalPoint))//如果选中了终点
            {
                UIManager.Instance.OpenView(UIViewName.WarningTips, $"设置终点{idx}");
                // The target is stored only in the current round's generator info for the selected
                // start point; other rounds keep theirs.
                rounds.RoundInfos[currRound - 1].GetGeneratorInfo(currStartPointIndex).Target = (Vector2Int)idx;
            }
            else
            {
                UIManager.Instance.OpenView(UIViewName.WarningTips, $"{idx}不是终点");
            }
            selectingTargetPoint = false;
        }
        else
        {
            // Clicking any cell without a start point clears the selection.
            if (!(bool)DispatchEvent(ToolEvent.MapTool_CheckGridContainType, (Vector2Int)idx, _TileType.StartPoint))
            {
                currStartPointIndex = Vector2IntExt.Null;
            }
            else
            {
                currStartPointIndex = (Vector2Int)idx;
            }
        }
    }

    private object SaveData(params object[] args)
    {
        roundData.UpdateData(rounds);
        Debug.Log(roundData);

        return null;

    }

    #region 波数操作
    private object SetCurrRound(params object[] args)
    {
        // No range check is done: the caller must pass a value from 1 to RoundInfos.Count.
        currRound = (int)args[0];
        return null;
    }

    private object SetCurrRoundInterval(params object[] args)
    {
        rounds.RoundInfos[currRound - 1].Interval = (float)args[0];
        return null;
    }

    private object GetCurrRoundInterval(params object[] args)
    {
        return rounds.RoundInfos[currRound - 1].Interval;
    }

    private object GetCurrRound(params object[] args)
    {
        return currRound;
    }

    private object GetTotalRounds(params object[] args)
    {
        if (roundData == null)
        {
            return null;
        }
        return rounds.RoundInfos.Count;
    }
    private object InsertRound(params object[] args)
    {
        bool insertAfter = (bool)args[0];

        // With currRound = 3, true gives index 2: the new round takes list slot 2 and becomes
        // round 3, while the old round 3 moves to 4. false gives index 3, so the new round becomes
        // round 4, and when 3 equals Count it is appended with Add.
        int index = insertAfter ? currRound - 1 : currRound;
        if (index == rounds.RoundInfos.Count)
        {
            rounds.RoundInfos.Add(new RoundInfo());
        }
        else
        {
            rounds.RoundInfos.Insert(index, new RoundInfo());
        }
        UIManager.Instance.OpenView(UIViewName.WarningTips, $"已插入第{index + 1}轮数据");

        // The pointer follows the new round, so later edits go to it.
        currRound = index + 1;
        return null;
    }

    private object RemoveRound(params object[] args)
    {
        if (rounds.RoundInfos.Count <= 1)
        {
            UIManager.Instance.OpenView(UIViewName.WarningTips, $"至少要有一轮数据");
            return null;
        }

        int index = currRound - 1;

        rounds.RoundInfos.RemoveAt(index);
        UIManager.Instance.OpenView(UIViewName.WarningTips, $"第{index + 1}轮数据已删除");
        // Removing round 3 of 3 leaves 2 rounds, so currRound clamps to 2. Removing round 1 keeps
        // currRound at 1, which now points at the former round 2.
        currRound = Mathf.Clamp(currRound, 1, rounds.RoundInfos.Count);
        return null;
    }
    #endregion

    #region Enemy 操作
    private object GetCurrentStartPointIndex(params object[] args)
    {
        return currStartPointIndex;
    }
    private object HasEnemyGenInfo(params object[] args)
    {
        Vector2Int index = (Vector2Int)args[0];
        return rounds.RoundInfos[currRound - 1].HasGeneratorInfo(index);
    }
    private object AddEnemyGenInfo(params object[] args)
    {
        Vector2Int index = (Vector2Int)args[0];

        rounds.RoundInfos[currRound - 1].AddGeneratortInfo(index);
        return null;
    }
    private object RemoveEnemyGenInfo(params object[] args)
    {
        Vector2Int index = (Vector2Int)args[0];

        rounds.RoundInfos[currRound - 1].RemoveGeneratorInfo(index);
        return null;
    }
    private object RemoveStartPoint(params object[] args)
    {
        // Each round drops its generator info for that start point, so a deleted start point
        // leaves no data in any round.
        foreach (var roundInfo in rounds.RoundInfos)
        {
            Vector2Int index = (Vector2Int)args[0];

            roundInfo.RemoveGeneratorInfo(index);
        }
        return null;
    }
    private object GetEnemyGenInfo(params object[] args)
    {
        Vector2Int index = (Vector2Int)args[0];

        return rounds.RoundInfos[currRound - 1].GetGeneratorInfo(index);
    }
    private object SelectingTargetPoint(params object[] args)
    {
        UIManager.Instance.OpenView(UIViewName.WarningTips, $"正在选择终点");
        selectingTargetPoint = true;
        return null;
    }

    private object ClearTargetPoint(params object[] args)
    {
        Vector2Int index = (Vector2Int)args[0];
        // Clears that start point's target in every round, unlike the click handler, which sets it
        // only in the current one.
        foreach (var roundInfo in rounds.RoundInfos)
        {
            roundInfo.ClearTarget(index);
        }
        return null;
    }

    private object RemoveEnemy(params object[] args)
    {
        Vector2Int index = (Vector2Int)args[0];

        // args[1] is the position in that generator's enemy list; the generator info must exist in
        // the current round.
        rounds.RoundInfos[currRound - 1].GetGeneratorInfo(index).RemoveAt((int)args[1]);
        return null;
    }

    private object ModifyEnemyCount(params object[] args)
    {
        Vector2Int index = (Vector2Int)args[0];
        // Both int arguments are passed as they are to ModifyEnemyCount on the current round's
        // generator.
        rounds.RoundInfos[currRound - 1].GetGeneratorInfo(index).ModifyEnemyCount((int)args[1], (int)args[2]);

        return null;
    }

    private object AddEnemy(params object[] args)
    {
        Vector2Int index = (Vector2Int)args[0];
        rounds.RoundInfos[currRound - 1].GetGeneratorInfo(index).AddEnemy((int)args[1]);

        return null;
    }

    private object ClearEnemy(params object[] args)
    {
        Vector2Int index = (Vector2Int)args[0];

        rounds.RoundInfos[currRound - 1].GetGeneratorInfo(index).ClearEnemy();
        return null;
    }
    private object ReorderEnemy(params object[] args)
    {
        Vector2Int index = (Vector2Int)args[0];
        // Both int arguments go to Reorder on the current round's generator for the start point in
        // args[0].
        rounds.RoundInfos[currRound - 1].GetGeneratorInfo(index).Reorder((int)args[1], (int)args[2]);

        return null;
    }
    private object GetBuffs(params object[] args)
    {
        // args[0] is an int chosen by the caller; GetBuffsListCount gives the count those indexes
        // range over.
        return rounds.RoundInfos[currRound - 1].GetBuffs((int)args[0]);
    }
    private object GetBuffsListCount(params object[] args)
    {
        return rounds.RoundInfos[currRound - 1].GetBuffsListCount();
    }
    private object IncreaseBuffs(params object[] args)
    {
        rounds.RoundInfos[currRound - 1].IncreaseBuffs();
        return null;
    }
    private object RemoveBuffs(params object[] args)
    {
        rounds.RoundInfos[currRound - 1].RemoveBuffs((int)args[0]);
        return null;
    }
    private object AddBuff(params object[] args)
    {
        // The caller must pass an int, a string and a float in that order, and gets back whatever
        // AddBuff returns.
        return rounds.RoundInfos[currRound - 1].AddBuff((int)args[0], (string)args[1], (float)args[2]);
    }

    private object ChangeBuff(params object[] args)
    {
        // Takes the same argument order as AddBuff and returns ChangeBuff's reply to the
        // dispatcher.
        return rounds.RoundInfos[currRound - 1].ChangeBuff((int)args[0], (string)args[1], (float)args[2]);
    }
    private object RemoveBuff(params object[] args)
    {
        rounds.RoundInfos[currRound - 1].RemoveBuff((int)args[0], (string)args[1]);
        return null;
    }
    #endregion
}
