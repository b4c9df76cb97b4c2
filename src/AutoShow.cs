/*
 * Queues enemies for one scene spawn animator and plays its "show" clip for a single enemy at a
 * time, pinning the enemy to the animator's "Enemy" child each frame, then plays "back". The
 * isPlaying flag, set and cleared by the coroutine, makes calls made during a show only queue
 * their enemy. When a show ends, the coroutine calls the queue-driven Show again to serve the next
 * entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoShow : EnemyShowItemBase
{
private bool isPlaying = false;
/// <summary>
/// Pending enemies with their callbacks, served first in, first out.
/// </summary>
private Queue<GameobjectAndCallback> enemyQueue = new Queue<GameobjectAndCallback>();
/// <summary>
/// Must be assigned before Init, InitAnimation or Show, since all of them play on it.
/// </summary>
public Animator animator { get ; set ; }
public void Init()
{
	InitAnimation();
}
public void InitAnimation()
{
	animator.Play("back");
}

public void Show(GameObject enemy, System.Action callback)
{
	if (enemy != null)
	{
		GameobjectAndCallback gameobjectAndCallback = new GameobjectAndCallback();
		gameobjectAndCallback.go = enemy;
		gameobjectAndCallback.callback = callback;
		enemyQueue.Enqueue(gameobjectAndCallback);
	}
	if (isPlaying == true)
	{
		return;
	}
	else
	{
		GameobjectAndCallback gameobjectAndCallback = enemyQueue.Dequeue();
		EnemyController controller = gameobjectAndCallback.go.GetComponent<EnemyController>();
		if (controller == null)
		{
			// An entry whose object has no EnemyController is dropped, and the next one is tried.
			if (enemyQueue.Count > 0) Show(null, null);
			return;
		}
		controller.StartCoroutine(Show(gameobjectAndCallback.go, Vector3.zero, gameobjectAndCallback.callback));
	}
}


public override IEnumerator Show(GameObject enemy, Vector3 pos, System.Action callback)
{
	isPlaying = true;
	animator.Play("show", 0, 0);
	// Waits one frame so the state info below already reports "show".
	yield return null;
	
	Transform followPoint = animator.transform.Find("Enemy");
	Vector3 originScale = enemy.transform.localScale;
	// Ends once the clip is 99% through or the animator has left "show".
	while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.99f && animator.GetCurrentAnimatorStateInfo(0).IsName("show"))
	{
		enemy.transform.position = followPoint.position;
		enemy.transform.localScale = followPoint.localScale;
		enemy.transform.rotation= followPoint.rotation;
		yield return null;
	}
	// Restored because the loop copied followPoint's scale onto the enemy.
	enemy.transform.localScale = originScale;
	enemy.GetComponent<EnemyController>().enabled = true;
	callback?.Invoke();

	animator.Play("back", 0, 0);
	yield return null;
	while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.99f && animator.GetCurrentAnimatorStateInfo(0).IsName("back"))
	{
		yield return null;
	}

	// Cleared before dequeuing the next entry; otherwise Show(null, null) would return at once.
	isPlaying = false;
	if (enemyQueue.Count > 0)
	{
		Show(null, null) ;
	}
	yield return null;
}

private struct GameobjectAndCallback
{

	public GameObject go;
	public System.Action callback;

}
}
