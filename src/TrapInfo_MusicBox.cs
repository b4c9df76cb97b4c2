using UnityEngine;

/// <summary>
/// Music box config.
/// </summary>
public class TrapInfo_MusicBox : TrapinfoConfigBase
{
    [Header("触发后到爆炸的时间")]
    public float ExplosionTime = 3f;
}
