/*
 * Shows the enemy generation info of one start point: its target as text, the generation queue and
 * the generation speed. Nothing is read until UpdateStartPoint supplies a valid index. Speed edits
 * are written straight into the cached info object.
 */
using System;
using UnityEngine;

public class EnemyGenInfoVM : ViewModelBase
{
    public TBindableProperty<string> TargetIndexStr
    {
        get;
        private set;
    } = new TBindableProperty<string>("");

    public TBindableProperty<ValueTuple<int, int>[]> EnemyGenQueue
    {
        get;
        private set;
    } = new TBindableProperty<ValueTuple<int, int>[]>();

    public TBindableProperty<float> GenSpeed
    {
        get;
        private set;
    } = new TBindableProperty<float>();


    Rounds.EnemyGenInfo info = null;

    Vector2Int startPointIndex = Vector2IntExt.Null;

    void OnDisable()
    {
        info = null;
        EnemyGenQueue.Value = null;
    }

    protected override void OnValueChanged()
    {
        if (info == null)
            return;

        info.GenSpeed = GenSpeed.Value;
    }

    protected override void UpdateProperties()
    {
        if (!startPointIndex.IsValid())
            return ;
        
        Rounds.EnemyGenInfo _info  = (Rounds.EnemyGenInfo)ATool.DispatchEvent(ToolEvent.EnemyTool_GetEnemyGenInfo, startPointIndex);
        if (_info != null)
        {
            TargetIndexStr.Value = _info.Target.IsValid() ? _info.Target.ToString() : "NULL";
            GenSpeed.Value       = _info.GenSpeed;
            // The queue is copied only when the tool returns a different info object. Queue
            // changes inside the same object stay unseen until OnDisable clears the cache.
            if (!ReferenceEquals(info, _info))
                EnemyGenQueue.Value = _info.EnemyGenQueue.ToArray();
        }
        else
        {
            // With no info, the target text is empty, the speed is 0 and there is no queue. An
            // info whose target is invalid shows "NULL" instead.
            TargetIndexStr.Value = "";
            GenSpeed.Value       = 0f;
            EnemyGenQueue.Value  = null;
        }

        info = _info;
    }

    public void UpdateStartPoint(Vector2Int index)
    {
        startPointIndex = index;
    }
}
