using UnityEngine;

/// <summary>
/// Fire vent config.
/// </summary>
public class TrapInfo_FireVent : TrapinfoConfigBase
{
    [Header("燃烧持续时间")]
    public float BurnTime = 3f;
}
