/*
 * Sweeps a sphere from pos along dir for distance and collects either EnemyController objects on
 * the "Player" layer or TrapBase objects on the "TrapGetDamage" layer. Results go into the shared
 * static buffers and are followed by a null when fewer than 100 are found.
 */
using UnityEngine;

public class TubeCollection : EnemyCollectionBase
{
public static  EnemyController[] Collect(Vector3 pos, float radius, float distance, Vector3 dir)
{
	int layer = 1 << LayerMask.NameToLayer("Player");
	int hitCount = Physics.SphereCastNonAlloc(pos, radius, dir, collectionHit, distance, layer);
	int count = 0;
	for (int i = 0; i < hitCount; i++)
	{
		EnemyController enemy= collectionHit[i].transform.GetComponent<EnemyController>();
		if (enemy)
		{
			collection[count++] = enemy;
		}
	}
	if (count < MAX_COLLECTION_COUNT)
	{
		// Callers stop reading at this null; entries past it belong to earlier calls.
		collection[count] = null;
	}
	return collection;
}
/// <summary>
/// 会采集到什么layer取决于layer与哪个layer冲突碰撞
/// </summary>
static public TrapBase[] CollectTrap(Vector3 pos, float radius, float distance, Vector3 dir)
{
	int layer = 1 << LayerMask.NameToLayer("TrapGetDamage");
	int hitCount = Physics.SphereCastNonAlloc(pos, radius, dir, collectionHit, distance, layer);
	int count = 0;
	for (int i = 0; i < hitCount; i++)
	{
		// A collider on a trap's child still resolves to its TrapBase. Several colliders of one
		// trap each add it, so a trap can appear more than once.
		TrapBase trap = collectionHit[i].transform.GetComponentInParent<TrapBase>();
		if (trap)
		{
			collection_trap[count++] = trap;
		}
	}
	if (count < MAX_COLLECTION_COUNT)
	{
		collection_trap[count] = null;
	}
	return collection_trap;
}
}
