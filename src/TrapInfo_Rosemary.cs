using UnityEngine;

/// <summary>
/// Rosemary config: how long a person must stay to be confused and how long the way back takes.
/// </summary>
public class TrapInfo_Rosemary : TrapinfoConfigBase
{
    [Header("遣返时间")]
    public float BackTime = 2f;

    /// <summary>
    /// Seconds a person stays inside before it is sent back.
    /// </summary>
    [Header("迷惑所需停留时间")]
    public float Confusion = 3f;
}
