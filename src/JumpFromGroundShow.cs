/*
 * Makes an enemy hop in place. It rises from pos to 2 terrain sizes above while being stretched to
 * thinScale, then falls back to its own scale, all over 0.8 seconds. Afterwards it snaps the
 * position and scale, enables the EnemyController and invokes the callback.
 */
using System.Collections;
using UnityEngine;

public class JumpFromGroundShow : EnemyShowItemBase
{
private float duration = 0.8f;
private float height = 2f;
private Vector3 thinScale = new Vector3(0.7f, 1.2f, 0.7f);
public override IEnumerator Show(GameObject enemy, Vector3 pos, System.Action callback)
{
	float Timer = 0f;
	float size = GlobalInfos.Get<float>(TerrainAttribute.Size);
	Vector3 topPos = pos + height * size * Vector3.up;

	Vector3 originScale = enemy.transform.localScale;

	while (Timer < duration)
	{
		Timer += Time.deltaTime;
		float t = Timer / duration;
		// t2 is 1 at the start and end and 0 at the midpoint, so the enemy is at topPos and
		// thinScale halfway through. At t 0.25, t2 is 0.25, a quarter of the way from top back
		// down.
		float t2 = 4 * Mathf.Pow(t - 0.5f, 2);
		enemy.transform.position = Vector3.Lerp(topPos, pos, t2);
		enemy.transform.localScale = Vector3.Lerp(thinScale, originScale, t2);
		yield return null;
	}
	enemy.transform.position = pos;
	enemy.transform.localScale = originScale;
	var controller = enemy.GetComponent<EnemyController>();
	controller.enabled = true;
	callback?.Invoke();
}
}
