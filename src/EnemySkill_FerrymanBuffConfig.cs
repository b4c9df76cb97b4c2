/*
 * Tunable buff stacks per enemy, range and per-stack size change.
 */
using UnityEngine;
/// <summary>
/// 摆渡人Buff技能配置
/// </summary>
public class EnemySkill_FerrymanBuffConfig : ScriptableObject
{
[Header("每个怪物增加的Buff层数")]
public int PerEnemyBuff = 1;
[Header("范围")]
public int Range = 4;
[Header("每增加一层buff，体积变化率")]
public float WeightIncreaseRate = 0.1f;
}
