/*
 * Tunable jump range, height and the durations of each phase of the jump.
 */
using UnityEngine;
/// <summary>
/// 跳跃冲刺配置
/// </summary>
public class EnemySkill_JumpDashConfig : ScriptableObject
{
[Header("跳跃的范围")]
public int Range = 3;
[Header("跳跃的高度")]
public int Height= 2;
[Header("跳跃的时间")]
public float Duration = 1;
[Header("空中停顿时间")]
public float SkyStopTime = 0.3f;
[Header("下落时间")]
public float FallTime = 0.3f;
[Header("落地停顿时间")]
public float GroundStopTime = 1f;
[Header("跳回的时间")]
public float BackTime = 0.8f;
}
