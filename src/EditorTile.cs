/*
 * Per-cell record of the editor grid: the objects placed on a cell and which other cells its tiles
 * cover. Create sets a cell's center position. MoveTo builds the record for a new cell from an
 * existing one, tweening its objects there over 0.3 seconds and shifting the covered cell indices
 * by the same offset.
 */
using EasyTweener;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 要存到TerrainData的地块信息
/// </summary>
public class EditorTile
{
	public GameObject UpperTile;
	public GameObject BaseTile;

	public GameObject EndPoint;
	public Vector3 TilePosition;

	public Transform moveTile;

	/// <summary>
	/// Indexed by layer; an anchor tile lists every (row, col) its tile covers, itself included.
	/// </summary>
	public List<Vector2Int>[] ChildPos = new List<Vector2Int>[] { new List<Vector2Int>(), new List<Vector2Int>() };

	/// <summary>
	/// Per layer, the anchor cell that covers this one, or (-1,-1) when there is none.
	/// </summary>
	public Vector2Int[] ParentPos = new Vector2Int[] { Vector2Int.one * -1, Vector2Int.one * -1 };

	public static EditorTile Create(Vector3 root, int row, int col)
	{
		if (row < 0 || col < 0)
		{
			return null;
		}

		EditorTile tile = new EditorTile();
		// Unit-sized cell center, half a unit below the root: row 2, col 3 gives root + (3.5,
		// -0.5, -2.5).
		tile.TilePosition = root + new Vector3(col + 1f / 2, -1f / 2, -(row + 1f / 2));
		return tile;
	}
	/// <summary>
	/// 对位置左边的物体进行移动
	/// </summary>
	public static EditorTile MoveTo(EditorTile[,] tiles, int row, int col, int targetRow, int targetCol)
	{
		int xMax = tiles.GetLength(0);
		int yMax = tiles.GetLength(1);
		if (xMax <= 0 || yMax <= 0 || row < 0 || col < 0 || targetRow < 0 || targetCol < 0)
		{
			return null;
		}

		if (row >= xMax || col >= yMax)
		{
			return null;
		}

		// Moving a cell onto itself returns the same instance and starts no tweens.
		if (row == targetRow && col == targetCol)
		{
			return tiles[row, col];
		}

		EditorTile tile = new EditorTile();
		EditorTile tempTile = tiles[row, col];

		int xOffset = targetCol - col;
		int zOffset = targetRow - row;

		Vector3 offsetVector = new Vector3(xOffset * TerrainEditManager.Instance.Size, 0, -zOffset * TerrainEditManager.Instance.Size);

		float timer = 0.3f;
		tile.TilePosition = tempTile.TilePosition + offsetVector;
		tile.UpperTile = tempTile.UpperTile;
		if (tile.UpperTile != null)
		{
			tile.UpperTile.transform.DoTranslate(tile.TilePosition + Vector3.up, timer, TweenMode.Normal, null);
		}
		tile.BaseTile = tempTile.BaseTile;
		if (tile.BaseTile != null)
		{
			tile.BaseTile.transform.DoTranslate(tile.TilePosition, timer, TweenMode.Normal, null);
		}
		tile.moveTile = tempTile.moveTile;
		if (tile.moveTile != null)
		{
			tile.moveTile.transform.DoTranslate(tile.TilePosition + Vector3.up, timer, TweenMode.Normal, null);
		}
		// The lists are shared, not copied, so the shift below also changes tempTile's lists.
		tile.ChildPos = tempTile.ChildPos;
		foreach (var list in tile.ChildPos)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				// Offsets are added as (row, col), matching how ChildPos stores cells.
				list[i] += new Vector2Int(zOffset, xOffset);
			}
		}
		tile.ParentPos = tempTile.ParentPos;
		return tile;
	}
}
