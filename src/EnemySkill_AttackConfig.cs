/*
 * Tunable attack distance for the enemy's plain attack.
 */
using UnityEngine;
/// <summary>
/// 怪物普通攻击配置
/// </summary>
public class EnemySkill_AttackConfig : ScriptableObject
{
[Header("攻击距离")]
public float AttackDistace = 0.5f;
}
