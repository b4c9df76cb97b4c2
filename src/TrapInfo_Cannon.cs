using UnityEngine;

/// <summary>
/// Cannon config: the falloff of a shot person's damage on those it hits in flight.
/// </summary>
public class TrapInfo_Cannon : TrapinfoConfigBase
{
    /// <summary>
    /// Share of the previous hit's damage each further person takes (BulletDamage).
    /// </summary>
    [Header("每撞一人后伤害保留比例（0~1）")]
    public float DamagePercentage = 0.8f;
}
