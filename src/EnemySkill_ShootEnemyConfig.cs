/*
 * Tunable defaults for an enemy shot: the distance range and the bullet speed.
 */
using UnityEngine;

public class EnemySkill_ShootEnemyConfig : ScriptableObject
{
    [Header("最大射击距离")]
    public int MaxDistance = 5;
    [Header("最小射击距离")]
    public int MinDistance = 3;
    [Header("子弹速度")]
    public float BulletSpeed = 7;
}
