/*
 * Copies the enemy buff dictionary from GlobalInfos into two parallel arrays on each poll, but
 * only while a level is in game.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuffInfoVM : ViewModelBase
{
    public TBindableProperty<string[]> BuffType { get; private set; } = new TBindableProperty<string[]>();
    public TBindableProperty<float[]> BuffValue { get; private set; } = new TBindableProperty<float[]>();

    protected override void OnValueChanged() { }

    protected override void UpdateProperties()
    {
        if (!LevelManager.Instance.IsInGame) return;
        var buffs = GlobalInfos.Get<Dictionary<string, float>>(LevelLogicAttribute.EnemyBuffs);
        // Keys and Values of one unchanged Dictionary enumerate in matching order, so index i
        // pairs a buff type with its value.
        BuffType.Value = buffs.Keys.ToArray();
        BuffValue.Value = buffs.Values.ToArray();
    }
}
