using UnityEngine;

/// <summary>
/// Gravity net config.
/// </summary>
public class TrapInfo_GravityNet : TrapinfoConfigBase
{
    [Header("被网住的持续时间")]
    public float BuffTime = 3f;

    [Header("每次攻击持续时间")]
    public float AttackTime = 2f;
}
