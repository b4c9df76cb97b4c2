/*
 * Contract for entrance animations run as coroutines on the enemy.
 */
using System.Collections;
using UnityEngine;

public abstract class EnemyShowItemBase
{
public abstract IEnumerator Show(GameObject enemy, Vector3 pos, System.Action callback);
}
