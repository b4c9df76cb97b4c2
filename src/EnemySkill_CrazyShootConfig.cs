/*
 * Tunable values for repeated shooting, including a health fraction that triggers it.
 */
using UnityEngine;
/// <summary>
/// 连续射击配置
/// </summary>
public class EnemySkill_CrazyShootConfig : ScriptableObject
{
[Header("射击次数范围")]
public Vector2Int ShootTimesRange = new Vector2Int(5, 10);
[Header("最大射击距离")]
public int MaxDistance = 5;
[Header("最小射击距离")]
public int MinDistance = 3;
[Header("子弹速度")]
public float BulletSpeed = 7f;
[Header("剩余生命百分比触发条件")]
public float HealthCondition = 0.2f;
}
