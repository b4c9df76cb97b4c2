/*
 * Grows an enemy from zero to its own scale over 0.8 seconds, then snaps to that exact scale,
 * enables its EnemyController and invokes the callback.
 */
using System.Collections;
using UnityEngine;

public class BiggerShow : EnemyShowItemBase
{
private float duration = 0.8f;
public override IEnumerator Show(GameObject enemy, Vector3 pos, System.Action callback)
{
	float Timer = 0f;

	Vector3 originScale = enemy.transform.localScale;
	while (Timer < duration)
	{
		Timer += Time.deltaTime;
		// On the last frame t can pass 1, which the assignment after the loop corrects.
		float t = Timer / duration;
		enemy.transform.localScale = Vector3.Lerp(Vector3.zero, originScale, t);
		yield return null;
	}
	enemy.transform.localScale = originScale;
	var controller = enemy.GetComponent<EnemyController>();
	controller.enabled = true;
	callback?.Invoke();

}
}
