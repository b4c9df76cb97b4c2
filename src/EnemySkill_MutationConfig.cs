/*
 * Tunable health and body increase rates and a range.
 */
using UnityEngine;

public class EnemySkill_MutationConfig : ScriptableObject
{
[Header("生命增加率")]
public float HealthIncreaseRate = 1.5f;
[Header("体积增加率")]
public float BodyIncreaseRate = 1.5f;
[Header("范围")]
public int Range = 2;

}
