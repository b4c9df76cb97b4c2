/*
 * Drives the operation panel for a single placed trap. UpdateInfo must be called first, because it
 * sets CurrTrap, which UpdateProperties reads on every refresh. UpdateInfo also works out the
 * upgrade and sell prices. UpdateProperties then rechecks affordability and refreshes the
 * replace-cooldown display and the auto-attack button colour.
 */
using UnityEngine;

public class TrapOperationVM : ViewModelBase {
    public TBindableProperty<int> UpgradePrice { get; private set; } = new();
    public TBindableProperty<int> SellPrice { get; private set; } = new();
    public TBindableProperty<string> ReplaceCD { get; private set; } = new TBindableProperty<string>("");
    public TBindableProperty<float> ReplaceCDRatio { get; private set; } = new(-1f);
    public TBindableProperty<Color> AutoAttackBtnColor { get; private set; } = new();

    public bool HasNextLevel { get; private set; }
    public bool CanUpgrade { get; private set; }
    public TrapBase CurrTrap { get; private set; }

    protected override void OnValueChanged()
    {
        
    }

    protected override void UpdateProperties()
    {
        int coinNum = GlobalInfos.Get<int>(LevelLogicAttribute.Coins);

        // Upgrading needs both a next level and enough coins for the price difference.
        CanUpgrade = HasNextLevel && coinNum >= UpgradePrice.Value;

        // Fraction of the cooldown still remaining; for example, 3 left of 10 gives 0.3.
        float cdRatio = CurrTrap.ReplaceCD / CurrTrap.Info.ReplaceCD;
        ReplaceCDRatio.Value = cdRatio;
        // Rounded up, so 2.1 seconds left shows as "3s".
        ReplaceCD.Value = $"{Mathf.CeilToInt(CurrTrap.ReplaceCD)}s";
        // A warm yellow marks auto-attack as on; white marks it as off.
        AutoAttackBtnColor.Value = CurrTrap.IsAutoAttack ? new Color(1f, 224f / 255f, 101f / 255f) : Color.white;
    }

    public void UpdateInfo(TrapBase trap)
    {
        TrapinfoConfigBase currInfo = trap.Info;
        CurrTrap = trap;

       int nextLevelID = currInfo.BaseInfo.NextLevelID;
       TrapinfoConfigBase nextInfo= TSingleton<TrapInfoConfigManager>.Instance.GetConfig(nextLevelID);
       // A null config for NextLevelID means the trap is at its top level, so the upgrade price is
       // 0.
       HasNextLevel = nextInfo!=null;
        // The upgrade costs the difference in config prices; for example, 150 for the next level
        // and 100 now gives 50.
        UpgradePrice.Value = HasNextLevel ? (nextInfo.Price - currInfo.Price): 0;

        // The sell value is TrapSell times the current price, rounded down; for example, 0.5 × 75
        // = 37.5 gives 37.
        SellPrice.Value = Mathf.FloorToInt(TSingleton<TrapManager>.Instance.TrapSell * currInfo.Price);
    }
}
