/*
 * Tunable values for eating enemies: the eatable IDs, the recovery fraction and the range.
 */
using UnityEngine;
/// <summary>
/// 吞噬怪物配置
/// </summary>
public class EnemySkill_EatEnemyConfig : ScriptableObject
{
[Header("能吃的小人ID")]
public System.Collections.Generic.List<int> EatEnemyID = new System.Collections.Generic.List<int>() {1,2};
[Header("回血百分比")]
public float RecoverAmount= 0.5f;
[Header("附近多远能吃(格子数)")]
public float Range = 1;
}
