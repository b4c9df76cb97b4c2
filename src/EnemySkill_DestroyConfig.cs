/*
 * Tunable range and damage for the terrain-destroying skill.
 */
using UnityEngine;
/// <summary>
/// 破坏地形配置
/// </summary>
public class EnemySkill_DestroyConfig : ScriptableObject
{
[Header("范围")]
public int Range = 1;
[Header("伤害")]
public float Damage= 100f;
}
