/*
 * Mirrors the enemy tool's buff lists for the UI: the round interval, the current 1-based page,
 * the page count and the current page's buffs as an array. Interval changes are sent back to the
 * tool.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuffsListInfoVM : ViewModelBase
{
    public TBindableProperty<float> Interval
    {
        get;
        private set;
    } = new TBindableProperty<float>(-1);

    public TBindableProperty<int> Page
    {
        get;
        private set;
    } = new TBindableProperty<int>();

    public TBindableProperty<int> TotalPage
    {
        get;
        private set;
    } = new TBindableProperty<int>();

    public TBindableProperty<KeyValuePair<string, float>[]> Buffs
    {
        get;
        private set;
    } = new TBindableProperty<KeyValuePair<string, float>[]>();


    Dictionary<string, float> buffs;

    /// <summary>
    /// Clearing the cache makes the next update republish Buffs even if the tool returns the same
    /// dictionary.
    /// </summary>
    void OnDisable()
    {
        buffs = null;
        Buffs.Value = null;
    }

    protected override void OnValueChanged()
    {
        ATool.DispatchEvent(ToolEvent.EnemyTool_SetCurrRoundInterval, Interval.Value);
    }

    protected override void UpdateProperties()
    {
        Interval.Value  = (float)ATool.DispatchEvent(ToolEvent.EnemyTool_GetCurrRoundInterval);
        TotalPage.Value = (int)ATool.DispatchEvent(ToolEvent.EnemyTool_GetBuffsListCount);
        if (TotalPage.Value == 0)
        {
            Page.Value  = 0;
            buffs       = null;
            Buffs.Value = null;
            
            return;
        }
        // With lists available the page is kept in 1..TotalPage, e.g. page 5 of 3 becomes 3 and
        // reads list index 2. With no lists, the page is 0 and Buffs is null.
        Page.Value = Mathf.Clamp(Page.Value, 1, TotalPage.Value);
        Dictionary<string, float> _buffs = (Dictionary<string, float>)ATool.DispatchEvent(ToolEvent.EnemyTool_GetBuffs, Page.Value - 1);
        if (!ReferenceEquals(buffs, _buffs))
        {
            // Only a different dictionary object republishes, and Buffs passes through null before
            // taking the new array.
            Buffs.Value = null;
            Buffs.Value = _buffs == null ? null : _buffs.ToArray();
        }

        buffs = _buffs;
    }
}
