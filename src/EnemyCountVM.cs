/*
 * Copies the enemy-count dictionary from GlobalInfos into parallel ID and count arrays on each
 * poll, only while a level is in game.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemyCountVM : ViewModelBase
{
    public TBindableProperty<int[]> EnemyIDs { get; private set; } = new TBindableProperty<int[]>();
    public TBindableProperty<int[]> EnemyCounts { get; private set; } = new TBindableProperty<int[]>();

    protected override void OnValueChanged() { }

    protected override void UpdateProperties()
    {
        if (!LevelManager.Instance.IsInGame) return;
        var enemyIDs = GlobalInfos.Get<Dictionary<int, int>>(LevelLogicAttribute.EnemyCount);
        // Keys and Values of the same dictionary enumerate in matching order, so EnemyIDs[i] goes
        // with EnemyCounts[i].
        EnemyIDs.Value = enemyIDs.Keys.ToArray();
        EnemyCounts.Value = enemyIDs.Values.ToArray();
    }
}
