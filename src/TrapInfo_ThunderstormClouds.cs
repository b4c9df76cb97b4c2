using UnityEngine;

/// <summary>
/// Thundercloud config: the thunderbolt it throws.
/// </summary>
public class TrapInfo_ThunderstormClouds : TrapinfoConfigBase
{
    /// <summary>
    /// Units per second from the cloud to the target point.
    /// </summary>
    [Header("闪电飞行速度")]
    public float ThunderVelocity = 10f;

    [Header("闪电爆炸范围")]
    public float ThunderExplodeRange = 1.5f;
}
