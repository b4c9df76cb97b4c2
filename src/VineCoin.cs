/*
 * Flies an object from startPos to endPos along GameFunction.BezierLine with control points t1 and
 * t2, and Throw must run before Update moves it. When the flight time passes, End spawns a Vine
 * effect parented to this object. Release then pushes that effect down 1.5 terrain sizes, destroys
 * this object, and destroys the ground trap in the grid cell beneath it. Release needs End to have
 * run first, because the coroutine moves m_effect.
 */
using LY;
using System.Collections;
using UnityEngine;

/// <summary>
/// 可砸落藤蔓陷阱
/// </summary>
public class VineCoin : MonoBehaviour, IThrowable
{
public float Speed;
public float Height;
Vector3 startPos;
Vector3 endPos;
bool isEnable;

float Timer;
float duration;

GameObject m_effect;
Vector3 t1;
Vector3 t2;

public void Throw(Vector3 startPos, Vector3 endPos)
{
	this.startPos = startPos;
	this.endPos = endPos;
	// Flight time is straight-line distance over Speed; points 6 apart at Speed 3 take 2 seconds.
	duration = (startPos - endPos).magnitude / Speed;
	var temp = startPos - endPos;
	// Curve height is 20% of the horizontal distance plus Height: 5 apart with Height 1 gives 2.
	// t2 sits that high above the end, and t1 sits that height minus the vertical gap above the
	// start.
	float height = Mathf.Abs(new Vector3(temp.x, 0, temp.z).magnitude) * 0.2f + Height;
	t1 = startPos + Vector3.up * (height - Mathf.Abs(temp.y));
	t2 = endPos + Vector3.up * height;
	isEnable = true;
}

/// <summary>
/// 藤蔓向下穿过Grid，随后销毁自身
/// </summary>
public void Release()
{
	StartCoroutine(IE_Vine());
	//放下藤蔓摧毁该Grid的地面陷阱
	TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, transform.position, false, out Vector2Int grid);
	if (grid.IsValid())
	{
		TrapBase traptemp = TSingleton<TrapManager>.Instance.TrapMap[grid.x, grid.y].GroundTrap;
		if (traptemp != null)
		{
			traptemp.DestroyTrap(false);
		}
	}
}

void Update()
{
	if (!isEnable) return;

	Timer += Time.deltaTime;
	float t = Timer / duration;
	// On the frame Timer passes duration, End runs and then a t just above 1 is still applied
	// once.
	if (Timer > duration)
	{
		End();
	}
	updatePos(t);
}

void End()
{
	Timer = 0;
	isEnable = false;
	var prefab = Resources.Load<GameObject>("Prefabs/Effect/Vine");
	m_effect = Instantiate(prefab, transform.position, Quaternion.Euler(0, Random.Range(0, 360), 0));
	m_effect.transform.SetParent(transform,true);
}

void updatePos(float t)
{
	transform.position = GameFunction.BezierLine(startPos, endPos, t1, t2, t);
}

public float Duration_VineDown = 0.1f;
IEnumerator IE_Vine()
{
	float Timer = 0f;
	float size = GlobalInfos.Get<float>(TerrainAttribute.Size);
	while (Timer < Duration_VineDown)
	{
		Timer += Time.deltaTime;
		float t = Timer / Duration_VineDown;
		// The start point is read from transform.position each frame.
		m_effect.transform.position = Vector3.Lerp(transform.position, transform.position+ Vector3.down * size * 1.5f, t);
		yield return null;
	}
	// Also removes the effect, since End parented it to this object.
	Destroy(this.gameObject);
}
}
