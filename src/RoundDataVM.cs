/*
 * Syncs the round count and the current round with the enemy tool. The current round starts at 1
 * and is sent to the tool in the change hook, and both values are read back when the tool returns
 * them.
 */
using UnityEngine;

public class RoundDataVM : ViewModelBase
{
    public TBindableProperty<int> TotalRounds
    {
        get;
        private set;
    } = new TBindableProperty<int>();

    public TBindableProperty<int> CurrentRound
    {
        get;
        private set;
    } = new TBindableProperty<int>();

    protected override void Start()
    {
        base.Start();
        CurrentRound.Value = 1;
    }

    protected override void OnValueChanged()
    {
        ATool.DispatchEvent(ToolEvent.EnemyTool_SetCurrRound, CurrentRound.Value);
    }

    protected override void UpdateProperties()
    {
        // A null result leaves the shown value unchanged.
        int? total = (int?)ATool.DispatchEvent(ToolEvent.EnemyTool_GetTotalRounds);
        if (total.HasValue)
            TotalRounds.Value = total.Value;

        int? curr = (int?)ATool.DispatchEvent(ToolEvent.EnemyTool_GetCurrRound);
        if (curr.HasValue)
            CurrentRound.Value = curr.Value;
    }

}
