using UnityEngine;

/// <summary>
/// Hammer config.
/// </summary>
public class TrapInfo_Hammer : TrapinfoConfigBase
{
    [Header("眩晕时间")]
    public float VertigoTime = 2f;
}
