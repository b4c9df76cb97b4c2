/*
 * Tunable distance within which a trap can be eaten.
 */
using UnityEngine;
/// <summary>
/// 吃陷阱配置
/// </summary>
public class EnemySkill_EatTrapConfig : ScriptableObject
{
[Header("距离陷阱多远可以吃")]
public float EatDistance = 1f;
}
