/*
 * Rebuilds an editor grid from a terrain CSV, one EditorTile per field, creating a GameObject
 * under Root for every layer listed. Parse has to run before ParsePosInfo, which fills each cell's
 * ChildPos and ParentPos from the tile config's Points and the objects' rotations. MoveTileList
 * and DamageTileList keep growing across Parse calls until Clear empties them.
 */
using Assets.Scripts.Tools.WaterGenerator;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Terrain数据的解析器，从.csv文件读取数据解析成地编物体
/// </summary>
public class TerrainDataParser : TSingleton<TerrainDataParser>
{
	private const string Path = "TerrainData/Level{0}.csv";
	/// <summary>
	/// Prefab lookup by mode, then by id, taken from TileLoader at construction.
	/// </summary>
	private Dictionary<TileMode, Dictionary<int, GameObject>> Dic_Tiles = null; //地块Prefab字典
	private GameObject Root = null;
	/// <summary>
	/// Cell edge length used for scale and placement; at 1, a cell is one world unit.
	/// </summary>
	private int size = 1;
	public EditorTile[,] Tiles = null; //已放置的地块字典
	public List<GameObject> MoveTileList = new List<GameObject>();
	public List<Vector2Int> DamageTileList = new List<Vector2Int>();
	public WaterMesh WaterMesh { get; set; }
	private TerrainDataParser()
	{
		//获取地块列表
		Dic_Tiles = TileLoader.Instance.GetTilesDic();
	}

	/// <summary>
	/// 解析
	/// </summary>
	/// <param name="Root">根物体</param>
	/// <param name="level">若为-1解析临时文件</param>
	/// <param name="isGenerateTerrain">是否生成场景(战斗界面解析数据时，无视觉效果)</param>
	public bool Parse(GameObject Root, int Level, bool isGenerateTerrain)
	{
		TextAsset terrainData = null;
		// Level -1 reads the temp file that Save2Temp writes under Resources.
		if (Level == -1)
			terrainData = Resources.Load<TextAsset>("TerrainEditTemp/TerrainTemp");
		else
			terrainData = AssetsManager.Instance.GetAssetFromCache<TextAsset>(string.Format(Path, Level));

		if (terrainData == null)
		{
			return false;
		}
		this.Root = Root;
		// Splitting on every carriage-return and line-feed character, with empty entries removed,
		// turns each CRLF into a single break.
		string[] lines = terrainData.text.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		Tiles = new EditorTile[lines.Length, lines[0].Split(',').Length];
		for (int i = 0; i < lines.Length; i++)
		{
			string[] row = lines[i].Split(',');
			for (int j = 0; j < row.Length; j++)
			{
				Tiles[i, j] = ParseUnit(row[j], new Vector2Int(i, j), isGenerateTerrain);
			}
		}
		return true;
	}

	/// <summary>
	/// 解析地块位置信息(ChildPos、parent)
	/// </summary>
	public bool ParsePosInfo()
	{
		if (Tiles == null) return false;

		for (int i = 0; i < Tiles.GetLength(0); i++)
		{
			for (int j = 0; j < Tiles.GetLength(1); j++)
			{
				ParseTilePos(new Vector2Int(i, j));
			}
		}
		return true;
	}
	public void Clear()
	{
		MoveTileList.Clear();
		DamageTileList.Clear();
	}
	//解析成地块
	private EditorTile ParseUnit(string data, Vector2Int pos, bool isGenerateTerrain)
	{
		EditorTile tile = new EditorTile();
		string[] layers = data.Split(' ');
		for (int i = 0; i < layers.Length; i++)
		{
			// Empty parts, such as the leading space when a cell has no base, are skipped.
			if (layers[i].Length == 0) continue;

			string[] info = layers[i].Split('_');
			TileMode mode = (TileMode)int.Parse(info[0]);
			int id = int.Parse(info[1]);
			int rotation = int.Parse(info[2]);
			TileLayer layer = TileModeTranslation.Mode2Layer(mode);

			bool isVirtual = false;
			isVirtual = TSingleton<CfgManager>.Instance.GetTable<TileInfoTable>().GetRecord(Dic_Tiles[mode][id].name).IsVirtual;
			// Tiles are treated as virtual only in terrain edit mode.
			isVirtual &= EditInfo.Instance.isTerrainEditMode;

			GameObject g;
			// Reads as (generate and not virtual) or MoveWall, so moving walls are always
			// instantiated. The others get an empty object carrying the prefab name, which
			// ParseTilePos and the config lookups still need.
			if (isGenerateTerrain && !isVirtual || mode == TileMode.MoveWall)
			{
				if (mode == TileMode.Water && WaterMesh != null) //水面使用设定的合批方式
				{
					// Same cell center as a base tile, before Root's position is added; row 2, col
					// 3 with size 1 gives (3.5, -0.5, -2.5).
					Vector3 waterPos = new Vector3(size * 0.5f + size * pos.y, -0.5f * size, -(size * 0.5f + pos.x));
					g = new GameObject(Dic_Tiles[mode][id].name);
					DestroyDelegator delegator = g.AddComponent<DestroyDelegator>();
					// Destroying the placeholder removes its point from the water mesh again.
					delegator.Callback = delegate
					{
						if (WaterMesh != null)
						{
							WaterMesh.Remove(waterPos);
						}
					};
					WaterMesh.Add(waterPos);
				}
				else
				{
					g = GameObject.Instantiate(Dic_Tiles[mode][id]);
				}
			}
			else
			{
				g = new GameObject(Dic_Tiles[mode][id].name);
			}
			// Names must lose the clone suffix to match config keys and the mode_id format.
			g.name = g.name.Replace("(Clone)", "");
			g.transform.SetParent(Root.transform);
			//生成后直接缩放、旋转
			g.transform.localScale = Vector3.one * size;
			g.transform.Rotate(Vector3.up, rotation);

			switch (layer)
			{
				case TileLayer.Base:
					tile.BaseTile = g;
					// Base tiles sit half a cell below the root plane and upper tiles half a cell
					// above it.
					g.transform.position = new Vector3(size * 0.5f + size * pos.y, -0.5f * size, -(size * 0.5f + pos.x)) + Root.transform.position;
					break;
				case TileLayer.Upper:
					if (mode != TileMode.MoveWall)
					{
						tile.UpperTile = g;
					}
					else
					{
						tile.moveTile = g.transform;
						MoveTileList.Add(g);
					}
					g.transform.position = new Vector3(size * 0.5f + size * pos.y, size * 0.5f, -(size * 0.5f + pos.x)) + Root.transform.position;
					break;
			}

			// Checked per layer, so a cell with two damaging layers is listed twice.
			if (TSingleton<CfgManager>.Instance.GetTable<TileInfoTable>().GetRecord(g.name).hasDamage > 0)
			{
				DamageTileList.Add(pos);
			}
		}
		return tile;
	}

	/// <summary>
	/// 解析被放置的tiles的位置信息(ChildPos、parent)
	/// </summary>
	private void ParseTilePos(Vector2Int pos)
	{
		// Index 0 is the base object and index 1 the upper one; moving walls are not visited.
		for (int index = 0; index < 2; ++index)
		{
			if ((index == 0 ? Tiles[pos.x, pos.y].BaseTile : Tiles[pos.x, pos.y].UpperTile) == null)
			{
				continue;
			}
			//遍历所有子物体
			Transform Son = (index == 0) ? Tiles[pos.x, pos.y].BaseTile.transform : Tiles[pos.x, pos.y].UpperTile.transform;
			string name = Son.name;
			name = name.Replace("(Clone)", "");
			string[] info = name.Split('_');
			TileMode mode = (TileMode)Enum.Parse(typeof(TileMode), info[0]);
			int id = int.Parse(info[1]);

			int layer = (int)TileModeTranslation.Mode2Layer(mode);
			// Points are the covered cells as offsets in the tile's own frame, which its transform
			// turns below.
			Vector2Int[] childPoints = TSingleton<CfgManager>.Instance.GetTable<TileInfoTable>().GetRecord(name).Points;

			// Cleared first, so calling ParsePosInfo again does not duplicate entries.
			Tiles[pos.x, pos.y].ChildPos[layer].Clear();

			for (int i = 0; i < childPoints.Length; i++)
			{
				Vector3 vec = new Vector3(childPoints[i].x, 0, childPoints[i].y);
				vec = Son.TransformVector(vec);
				// World x maps to column and -z to row; for example, offset (1,0) rotated 90
				// degrees gives vec of about (0,0,-1), which is one row down. Rounded, since a
				// turned offset such as 0.99999994 stands for a whole cell.
				Vector2Int childPos = pos + new Vector2Int(Mathf.RoundToInt(-vec.z), Mathf.RoundToInt(vec.x));
				Tiles[pos.x, pos.y].ChildPos[layer].Add(childPos);
				// The anchor lists itself in ChildPos but is not made its own parent.
				if (childPos != pos)
				{
					Tiles[childPos.x, childPos.y].ParentPos[layer] = pos;
				}
			}
		}
	}
}
