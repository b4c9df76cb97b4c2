/*
 * Reads the enemy tool's current start point index into a bindable property. It starts as
 * Vector2IntExt.Null and keeps its value when the tool returns null.
 */
using UnityEngine;

public class StartPointVM : ViewModelBase
{
    public TBindableProperty<Vector2Int> CurrentStartPointIndex
    {
        get;
        private set;
    } = new TBindableProperty<Vector2Int>(Vector2IntExt.Null);

    protected override void OnValueChanged()
    {

    }

    protected override void UpdateProperties()
    {
        Vector2Int? val = (Vector2Int?)ATool.DispatchEvent(ToolEvent.EnemyTool_GetCurrentStartPointIndex);

        if (val.HasValue)
            CurrentStartPointIndex.Value = val.Value;
    }
}
