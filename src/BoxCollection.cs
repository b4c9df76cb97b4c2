/*
 * Finds EnemyController objects on the "Player" layer within a flat box and returns them in the
 * static buffer from EnemyCollectionBase, followed by a null when fewer than 100 are found.
 */
using UnityEngine;

public class BoxCollection: EnemyCollectionBase
{
public static EnemyController[] Collect(Vector3 pos, float width, float length, float height = 0.1f)
{
	int layer = 1 << LayerMask.NameToLayer("Player");
	// The thin box starts height/2 below pos and is swept upward by height, so it covers from
	// height/2 below pos to height/2 above it.
	int hitCount = Physics.BoxCastNonAlloc(pos + Vector3.down*height*0.5f, new Vector3(width / 2, 0.01f, length / 2), Vector3.up, collectionHit, Quaternion.identity, height, layer);
	int count = 0;
	for (int i = 0; i < hitCount; i++)
	{
		EnemyController enemy = collectionHit[i].transform.GetComponent<EnemyController>();
		if (enemy)
		{
			// A hit without an EnemyController is skipped; enemies are packed at the front.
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
