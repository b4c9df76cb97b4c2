/*
 * Tunable values for the angry punch skill; the ranges are whole numbers, and MaxRecover caps the
 * recovered health.
 */
using UnityEngine;

/// <summary>
/// 怪物专属技能配置
/// </summary>
public class EnemySkill_AngryPunchConfig : ScriptableObject
{
[Header("被震起的范围")]
public int QuakeRange = 5;
[Header("击杀的范围")]
public int KillRange = 4;
[Header("每击杀一个怪回复其x%血量")]
public float RecoverRate = 0.5f;
[Header("回复血量的最大值")]
public float MaxRecover = 5000;
[Header("怪被震起的高度")]
public float QuakeHeight = 1f;
}
