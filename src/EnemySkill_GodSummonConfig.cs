/*
 * Tunable summon IDs, count range, per-summon time and wind-up before summoning.
 */
using UnityEngine;
/// <summary>
/// 召唤小人配置
/// </summary>
public class EnemySkill_GodSummonConfig : ScriptableObject
{
[Header("召唤的怪物ID")]
public System.Collections.Generic.List<int> EnemyID= new System.Collections.Generic.List<int>() {1};
[Header("召唤数量范围")]
public Vector2Int CountRange= new Vector2Int(1,3);
[Header("每个怪物召唤时间")]
public float SummonDuration= 2f;
[Header("前摇时间")]
public float PreWaitTime = 2f;
}
