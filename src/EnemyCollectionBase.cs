/*
 * Static buffers shared by every collection class: one raycast hit array and result arrays of 100
 * entries, overwritten by each Collect call.
 */
using UnityEngine;

public class EnemyCollectionBase
{
protected const int MAX_COLLECTION_COUNT = 100;
protected static RaycastHit[] collectionHit = new RaycastHit[MAX_COLLECTION_COUNT];
protected static EnemyController[] collection = new EnemyController[MAX_COLLECTION_COUNT];
protected static TrapBase[] collection_trap = new TrapBase[MAX_COLLECTION_COUNT];
}
