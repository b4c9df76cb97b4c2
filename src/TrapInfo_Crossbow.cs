using UnityEngine;

/// <summary>
/// Crossbow config.
/// </summary>
public class TrapInfo_Crossbow : TrapinfoConfigBase
{
    /// <summary>
    /// Share of the previous hit's damage each further person takes (BulletDamage).
    /// </summary>
    [Header("伤害保留比例（0~1）")]
    public float DamagePercentage = 1f;

    [Header("弩箭存活时间")]
    public float LifeTime = 3f;
}
