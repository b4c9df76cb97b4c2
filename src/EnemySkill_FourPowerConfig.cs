/*
 * Tunable values for the four-colour buff skill: switch and stay times, plus per-colour effect
 * values.
 */
using UnityEngine;

public class EnemySkill_FourPowerConfig : ScriptableObject
{
[Header("切换Buff持续时间")]
public float SwitchBuffDuration= 3f;
[Header("获得Buff后停留时间")]
public float StayDuration = 2f;
[Header("蓝色Buff：速度改变率")]
public float SpeedChangeRate = 0.2f;
[Header("绿色Buff：生命值改变率")]
public float HealthChangeRate = 0.2f;
[Header("黑色Buff：范围")]
public float BangRange = 1.5f;
[Header("黑色Buff：伤害")]
public float BangDamage = 500f;
}
