using UnityEngine;

/// <summary>
/// Power grid config: the shock its electricity carries.
/// </summary>
public class TrapInfo_PowerGrid : TrapinfoConfigBase
{
    [Header("电击效果")]
    public ElectricBuffData ElectricBuff = new ElectricBuffData { Duration = 2f, ShockDuration = 0.5f, Probability = 0.3f };
}
