/*
 * Defines trap categories as separate bit values that can be combined, plus two sequential enums
 * for trap events and detail kinds.
 */
using System.Xml.Serialization;

public enum TrapType
{
    Null = 0,
    OnWall = 1,
    Damage = 2,              // 伤害
    Displacement = 4,         // 位移
    Offset = 8,              // 偏移（效果）
    Trigger = 16,             // 触发器
    ContinuousAttack = 32,    // 持续攻击
    CausingSpecialEffect = 64, // 造成特效
    Control = 128,            // 控制
    Container = 256,          // 容器
    Replace = 512,          //替换
    /// <summary>
    /// 1 + 2 + ... + 512 = 1023, so All &amp; t == t for any mix of the other members.
    /// </summary>
    All = 1023,             // every type's bit
}

public enum TrapEvent
{
    FinishSelectingTraps,
    TrapCreateEnd,
    TrapMoving,
}


public enum TrapDetailType
{
    Damage,
    CD,
    Displacement,
    Fire,
    Ice,
    Lightning,
    Poison,
    Dizzy,
    Wind,
}
