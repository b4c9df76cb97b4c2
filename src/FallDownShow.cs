/*
 * Drops an enemy from 10 terrain sizes above pos down to pos over 0.7 seconds. It then snaps the
 * enemy to pos, enables its EnemyController and invokes the callback.
 */
using System.Collections;
using UnityEngine;

public class FallDownShow : EnemyShowItemBase
{
private float duration = 0.7f;
private float height = 10f;
public override IEnumerator Show(GameObject enemy, Vector3 pos, System.Action callback)
{
	float Timer = 0f;
	float size = GlobalInfos.Get<float>(TerrainAttribute.Size);
	Vector3 startPos = pos + size * height * Vector3.up;
	while (Timer < duration)
	{
		Timer += Time.deltaTime;
		float t = Timer / duration;
		// Squaring t makes the fall speed up: at half time, the enemy has covered a quarter of the
		// drop.
		enemy.transform.position = Vector3.Lerp(startPos, pos, t * t);
		yield return null;
	}
	enemy.transform.position = pos;
	enemy.GetComponent<EnemyController>().enabled = true;
	callback?.Invoke();
}
}
