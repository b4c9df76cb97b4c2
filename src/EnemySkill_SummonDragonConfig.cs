/*
 * Tunable values for a summon skill: wind-up, duration, interval, count, range and the enemy ID to
 * summon.
 */
using UnityEngine;

public class EnemySkill_SummonDragonConfig : ScriptableObject
{
    [Header("技能前摇")]
    public float PreSkillDuration = 2;
    [Header("召唤时间")]
    public float Duration = 0.6f;
    [Header("召唤时间间隔")]
    public float SummonInterval = 0.3f;
    [Header("召唤数量")]
    public int Count = 3;
    [Header("召唤范围")]
    public int Range = 4;
    [Header("召唤怪物ID")]
    public int EnemyID = 1;
}
