/*
 * Tunable values for a spotlight skill. They cover change rates for body size, health and speed,
 * an upper limit, three timings and two light intensities.
 */
using UnityEngine;

public class EnemySkill_SpotlightConfig : ScriptableObject
{
    [Header("体型变化率")]
    public float BodySizeChangeRate = 1.5f;
    [Header("生命变化率")]
    public float HealthChangeRate = 1.5f;
    [Header("速度变化率")]
    public float SpeedChangeRate = 0.7f;
    [Header("作用上限")]
    public float MaxTimes = 2;
    [Header("灰影前摇")]
    public float PreDuration = 1;
    [Header("亮灯的持续时间")]
    public float Duration = 3;
    [Header("聚灯时间")]
    public float ConvergeLightDuration = 0.5f;
    [Header("灰影亮度")]
    public float ShadowIntensity = 1;
    [Header("灯光变亮时的亮度")]
    public float BrightIntensity = 4;
}
