/*
 * Singleton that starts an enemy's entrance. Ids 1, 2 and 3 pick falling, growing and jumping
 * coroutines run on the enemy, while id -1 uses the scene spawn animator at the enemy's grid cell.
 * Init must run after the scene loads, to register each child of "EnemyBornRoot" under the grid
 * index of its "Pos" child. Clear drops those entries. The enemy is disabled first and stays so
 * until its show enables it.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyShow : TSingleton<EnemyShow>
{
private Dictionary<int, EnemyShowItemBase> Dic = new Dictionary<int, EnemyShowItemBase>();
private Dictionary<Vector2Int, Animator> SceneBornShow = new Dictionary<Vector2Int, Animator>();
private Dictionary<Vector2Int, AutoShow> AutoShowDic = new Dictionary<Vector2Int, AutoShow>();

private EnemyShow()
{
	Dic.Add(1, new FallDownShow());
	Dic.Add(2, new BiggerShow());
	Dic.Add(3, new JumpFromGroundShow());
}

public void Init()
{
	GameObject BornRoot = GameObject.Find("EnemyBornRoot");
	if (BornRoot != null)
	{
		for (int i = 0; i < BornRoot.transform.childCount; i++)
		{
			var animator = BornRoot.transform.GetChild(i).GetComponent<Animator>();
			if (animator != null)
			{
				TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, animator.transform.Find("Pos").position, false, out Vector2Int gridIndex);
				// If two spawners map to the same cell, the later child replaces the earlier one.
				SceneBornShow[gridIndex] = animator;
				AutoShowDic[gridIndex] = new AutoShow();
				AutoShowDic[gridIndex].animator = animator;
				AutoShowDic[gridIndex].InitAnimation();
			}
		}
	}
}

public void Display(int id, EnemyController enemy, Vector3 pos, System.Action callback = null)
{
	enemy.enabled = false;
	if (id == -1)
	{
		TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, pos, false, out Vector2Int gridIndex);
		// Both maps are filled together in Init, so either lookup alone would decide.
		if (AutoShowDic.TryGetValue(gridIndex, out AutoShow autoShow) && SceneBornShow.TryGetValue(gridIndex, out Animator animator))
		{
			autoShow.Show(enemy.gameObject, callback);
			return;
		}
		else
		{
			// A cell without a spawner falls back to the jump-from-ground show.
			Display(3, enemy, pos, callback);
		}
	}
	else if (Dic.TryGetValue(id, out EnemyShowItemBase item))
	{
		// Any other id runs no show, and the enemy stays disabled.
		enemy.StartCoroutine(item.Show(enemy.gameObject, pos, callback));
	}
}

public void Clear()
{
	AutoShowDic.Clear();
	SceneBornShow.Clear();
}
}
