using UnityEngine;

/// <summary>
/// Fear box config: what the fear does to the people it catches.
/// </summary>
public class TrapInfo_FearBox : TrapinfoConfigBase
{
    [Header("恐惧持续时间")]
    public float BuffTime = 3f;

    [Header("恐惧时的减速比例")]
    public float DecelerationRate = 0.5f;

    /// <summary>
    /// Grid cells; the box passes it on as a whole number.
    /// </summary>
    [Header("恐惧逃离范围（格）")]
    public float DetectionRange = 3f;

    /// <summary>
    /// Dealt as damage to each person once per fear.
    /// </summary>
    [Header("每次恐惧造成的伤害")]
    public float TimeInterval = 1f;
}
