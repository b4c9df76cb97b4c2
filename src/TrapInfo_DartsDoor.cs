using UnityEngine;

/// <summary>
/// Dart launcher config: the darts' damage falloff, their drift in wind and how many fly at once.
/// </summary>
public class TrapInfo_DartsDoor : TrapinfoConfigBase
{
    /// <summary>
    /// Share of the previous hit's damage each further person takes (BulletDamage).
    /// </summary>
    [Header("每穿透一人后伤害保留比例（0~1）")]
    public float DamagePercentage = 0.8f;

    /// <summary>
    /// Share of a wind's speed a dart gains when the wind turns it (ProjectileBase).
    /// </summary>
    [Header("风力影响")]
    public float WindImpact = 1f;

    /// <summary>
    /// Darts alive at once; firing one more removes the oldest.
    /// </summary>
    [Header("同时存在的飞镖上限")]
    public int BulletIimit = 5;
}
