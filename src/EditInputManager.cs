/*
 * Turns mouse input into editor clicks and grid cells. checkClick has to be polled once per frame,
 * because it carries press state from one frame to the next. getClickIndex raycasts from the
 * cursor against the Terrain layer and asks TerrainEditManager for the cell that was hit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 输入管理器
/// </summary>
public class EditInputManager : TSceneSingleton<EditInputManager>
{
	private Vector2 Pos_PressDown = Vector2.zero;
	private bool isPressDown = false;
	private float Timer_PressDown = 0;
	/// <summary>
	/// 检测点击0,1,2
	/// </summary>
	public bool checkClick(int button = 0)
	{
		if (!EventSystem.current.IsPointerOverGameObject() &&
			Input.GetMouseButtonDown(button))
		{
			isPressDown = true;
			Timer_PressDown = 0;
			Pos_PressDown = Input.mousePosition;
		}

		if (Input.GetMouseButtonUp(button) && isPressDown)
		{
			isPressDown = false;
			if (Timer_PressDown < 0.3f)
			{
				// The release must land within 5% of screen width of the press point; at 1920
				// pixels wide that is 96 pixels, compared squared.
				if ((Pos_PressDown - (Vector2)Input.mousePosition).sqrMagnitude < Mathf.Pow(Screen.width * 0.05f, 2))
				{
					return true;
				}
			}
		}
		if (isPressDown)
		{
			Timer_PressDown += Time.unscaledDeltaTime;
		}
		return false;
	}
	public Vector2Int getClickIndex()
	{
		Vector2Int index = Vector2Int.one * -1;
		int layerMask = 1 << LayerMask.NameToLayer("Terrain");
		RaycastHit hit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, layerMask))
		{
			index = TerrainEditManager.Instance.GetTileIndex(hit.point);
		}
		return index;
	}
}
