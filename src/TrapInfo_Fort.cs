using UnityEngine;

/// <summary>
/// Fort (cannon turret) config: the aim, the sway while waiting and the shell's flight.
/// </summary>
public class TrapInfo_Fort : TrapinfoConfigBase
{
    /// <summary>
    /// Seconds the turret takes to turn onto its target; the shot follows.
    /// </summary>
    [Header("瞄准转向时间（秒）")]
    public float Raise = 0.5f;

    /// <summary>
    /// Degrees the turret sways to either side during the wind-up.
    /// </summary>
    [Header("等待时左右摆动角度")]
    public float SeekDegree = 30f;

    /// <summary>
    /// Ground-plane speed of the shell, in units per second.
    /// </summary>
    [Header("炮弹水平飞行速度")]
    public float BulletFlySpeed = 3f;

    /// <summary>
    /// Launch angle of the shell above the horizontal, in degrees.
    /// </summary>
    [Header("炮弹出膛仰角")]
    public float ShootDegree = 45f;
}
