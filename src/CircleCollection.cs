/*
 * Finds EnemyController objects on the "Player" layer within a sphere sweep around pos and returns
 * them in the shared static buffer, followed by a null.
 */
using UnityEngine;

public class CircleCollection : EnemyCollectionBase
{
public static EnemyController[] Collect(Vector3 pos, float radius)
{
	int layer = 1 << LayerMask.NameToLayer("Player");
	// The sweep starts 2*radius below pos and rises 2*radius, ending at pos; with radius 1 it runs
	// from 2 below pos up to pos.
	int hitCount = Physics.SphereCastNonAlloc(pos + Vector3.down * radius * 2, radius, Vector3.up, collectionHit, radius*2, layer);
	int count = 0;
	for (int i = 0; i < hitCount; i++)
	{
		EnemyController enemy = collectionHit[i].transform.GetComponent<EnemyController>();
		if (enemy)
		{
			collection[count++] = enemy;
		}
	}
	if (count < MAX_COLLECTION_COUNT)
	{
		collection[count] = null;
	}
	return collection;
}
}
