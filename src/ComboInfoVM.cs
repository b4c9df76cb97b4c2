/*
 * Polls a combo calculator and an enemy controller supplied through Set, copying the combo count,
 * crit flag and death flag into bindable properties; Clear detaches both.
 */
using UnityEngine;

public class ComboInfoVM : ViewModelBase
{
    [HideInInspector]
    private ComboCalculator combo;
    [HideInInspector]
    private EnemyController enemyCtrl;
    public TBindableProperty<int> ComboCount { get; private set; } = new TBindableProperty<int>();
    public TBindableProperty<bool> IsCrit { get; private set; } = new TBindableProperty<bool>(false);
    public TBindableProperty<bool> IsDead { get; private set; } = new TBindableProperty<bool>(false);

    public void Set(ComboCalculator combo, EnemyController enemyCtrl)
    {
        this.combo = combo;
        this.enemyCtrl = enemyCtrl;
    }

    public void Clear()
    {
        this.combo = null;
        this.enemyCtrl = null;
    }

    protected override void OnValueChanged() 
    {
        
    }

    protected override void UpdateProperties()
    {
        // While either reference is missing the properties keep their last values rather than
        // resetting.
        if (combo == null || enemyCtrl == null) return;
        ComboCount.Value = combo.BuffCount;
        IsCrit.Value = combo.getDamageCrit();
        IsDead.Value = enemyCtrl.isDead;
    }
}
