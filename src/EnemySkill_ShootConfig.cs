/*
 * Tunable detection range and shot distance for the shooting skill.
 */
using UnityEngine;
/// <summary>
/// 射弹技能配置
/// </summary>
public class EnemySkill_ShootConfig : ScriptableObject
{
[Header("检测范围")]
public int ShootRange = 2;
[Header("射击距离")]
public float ShootDistance = 8f;
}
