/*
 * Asset of tuning values for one trap level, read by TrapBase through Info. The field defaults
 * apply when TrapInfoConfigManager creates a blank instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrapinfoConfigBase : ScriptableObject, ICloneable
{
    [HideInInspector]
    public TrapInfo BaseInfo;

    [Header("攻击力")]
    public float Damage;

    [Header("伤害增加数值")]
    public float AddDamage;

    [Header("攻击前摇时间")]
    public float DelayTime;

    [Header("触发器等待下一次触发的时间")]
    public float WaitTime;

    [Header("HP")]
    public float HP = 100;

    [Header("每次攻击的间隔时间")]
    public float CD;

    [Header("移动陷阱CD")]
    public float ReplaceCD = 1;

    [Header("连续攻击间隔")]
    public float AttackInterval;

    /// <summary>
    /// TrapBase.BackStateEnter counts hits against this. Each hit before the last sets the cooldown
    /// to AttackInterval.
    /// </summary>
    [Header("连续攻击次数")]
    public int AttackTimes = 1;

    [Header("攻击速度")]
    public float Speed = 1;

    [Header("微小偏移（一般需要小于1）")]
    public float Offset;

    [Header("位移")]
    public float Displacement;

    /// <summary>
    /// With -1, TrapBase skips the duration timer and leaves looping as it is.
    /// </summary>
    [Header("攻击持续时间（-1表示瞬发）")]
    public float AttackDuration = -1;

    [Header("随机振动距离大小（可以是人物也可以是陷阱本身）")]
    public float ShakeRange;

    [Header("投射物最大数量")]
    public int ProjectileCount;

    /// <summary>
    /// A value of 0 turns off the periodic reset of the kill count.
    /// </summary>
    [Header("杀人计数重置时间")]
    public float KillCountResetTime; 

    [Header("升级信息")]
    public string UpgradeInfo = "无";

    [Header("价格")]
    public int Price;

    [Header("机关值（填每级增加的值）")]
    public int TrapPoint = 2;

    [Header("强度（填每级增加的值）")]
    public int Strength = 2;

    [Header("是否能够自动攻击")]
    public bool IsAutoAttack = true;

    [Header("添加想显示在信息面板的属性，在lv1上填即可")]
    public List<TrapDetailInfoData> detailInfoDatas = new List<TrapDetailInfoData>();

    public object Clone()
    {
        // Shallow copy: BaseInfo and the list fields point to the same objects as the source.
        return this.MemberwiseClone();
    }
}
