using UnityEngine;

/// <summary>
/// Gold thief config: the coins a hook steals and how fast the hand goes out and back.
/// </summary>
public class TrapInfo_GoldThief : TrapinfoConfigBase
{
    /// <summary>
    /// Coins per steal; the trap drops any fraction.
    /// </summary>
    [Header("每次偷取金币")]
    public float StealGlod = 10f;

    [Header("出手时间")]
    public float OutTime = 0.5f;

    [Header("收回时间")]
    public float Backtime = 0.5f;
}
