using UnityEngine;

/// <summary>
/// Poison mushroom config: the poison it leaves.
/// </summary>
public class TrapInfo_ExplosionMushroom : TrapinfoConfigBase
{
    [Header("中毒持续时间")]
    public float BuffTime = 3f;

    [Header("中毒时的减速比例")]
    public float DecelerationRate = 0.3f;
}
