/*
 * Tunable wind-up time, health threshold in percent and summoned enemy ID.
 */
using UnityEngine;
/// <summary>
/// 摆渡人反杀配置
/// </summary>
public class EnemySkill_FerrymanConfig : ScriptableObject
{
[Header("技能前摇时间")]
public float PreSkillDuration = 2f;
[Header("生命值小于x%时触发技能")]
public int HealthCondition = 10;
[Header("召唤的小人ID")]
public int EnemyID = 2;
}
