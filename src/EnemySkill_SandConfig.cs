/*
 * Tunable trap silence time and range for the sand skill.
 */
using UnityEngine;
/// <summary>
/// 沙子技能配置
/// </summary>
public class EnemySkill_SandConfig : ScriptableObject
{
[Header("陷阱沉默时间")]
public float SilenceTime = 2f;
[Header("范围")]
public int Range = 1;
}
