/*
 * Writes an editor grid to two CSV files, a map file and a terrain file, with one CRLF-ended line
 * per grid row and one comma-separated field per cell. Save writes Level<n>.csv into the data
 * folders, while Save2Temp writes fixed names into a Resources folder that TerrainDataParser loads
 * for level -1. Map fields encode gameplay flags from each cell's base and upper tiles. Terrain
 * fields hold mode_id_rotation per layer and are read back by TerrainDataParser.ParseUnit.
 */
using System.IO;
using System.Text;
using UnityEngine;

public class TerrainDataManager : TSingleton<TerrainDataManager>
{
	/// <summary>
	/// All paths are appended to Application.dataPath.
	/// </summary>
	private const string Path_MapData = "/Datas/MapData/";
	private const string Path_TerrainData = "/Datas/TerrainData/";
	private const string Path_TempMapData = "/Resources/TerrainEditTemp/";
	private const string Path_TempTerrainData = "/Resources/TerrainEditTemp/";

	private TerrainDataManager()
	{
	}
	public bool Save(EditorTile[,] Tiles, Vector2Int EndPoint, int Level)
	{
		// Each helper returns true or throws, so a write failure surfaces as an exception rather
		// than as false.
		bool isMapSuccess = SaveMapInfo(Tiles, EndPoint, Path_MapData, "Level" + Level + ".csv");
		bool isTerrainSuccess = SaveTerrainInfo(Tiles, Path_TerrainData, "Level" + Level + ".csv");

		return isMapSuccess && isTerrainSuccess;

	}
	public bool Save2Temp(EditorTile[,] Tiles, Vector2Int EndPoint)
	{
		bool isMapSuccess = SaveMapInfo(Tiles, EndPoint, Path_TempMapData, "MapTemp.csv");
		bool isTerrainSuccess = SaveTerrainInfo(Tiles, Path_TempTerrainData, "TerrainTemp.csv");

		return isMapSuccess && isTerrainSuccess;
	}
	/// <summary>
	/// A level counts as present only when both files open; any exception from either open, such as
	/// a missing file, yields false.
	/// </summary>
	public bool IsContainLevel(int Level)
	{
		try
		{
			FileStream fsMap = new FileStream(Application.dataPath + Path_MapData + "Level" + Level + ".csv", FileMode.Open);
			fsMap.Close();
			FileStream fsTerrain = new FileStream(Application.dataPath + Path_TerrainData + "Level" + Level + ".csv", FileMode.Open);
			fsTerrain.Close();
		}
		catch
		{
			return false;
		}

		return true;
	}

	//保存MAP信息
	private bool SaveMapInfo(EditorTile[,] Tiles, Vector2Int EndPoint, string path, string fileName)
	{
		// FileMode.Create replaces any existing file of that name.
		FileStream fs = new FileStream(Application.dataPath + path + fileName, FileMode.Create);

		string str = "";

		for (int i = 0; i < Tiles.GetLength(0); i++)
		{
			for (int j = 0; j < Tiles.GetLength(1); j++)
			{
				if (j != 0)
				{
					str += ",";
				}
				str += getMapInfoString(Tiles[i, j], new Vector2Int(i, j) == EndPoint);
			}
			str += "\r\n";
		}
		byte[] data = Encoding.UTF8.GetBytes(str);

		fs.Write(data, 0, data.Length);

		fs.Close();
		return true;
	}

	//保存地形数据
	private bool SaveTerrainInfo(EditorTile[,] Tiles, string path, string fileName)
	{
		FileStream fs = new FileStream(Application.dataPath + path + fileName, FileMode.Create);

		string str = "";
		for (int i = 0; i < Tiles.GetLength(0); i++)
		{
			for (int j = 0; j < Tiles.GetLength(1); j++)
			{
				if (j != 0)
				{
					str += ",";
				}
				str += getTerrainInfoString(Tiles[i, j]);
			}
			str += "\r\n";
		}
		byte[] data = Encoding.UTF8.GetBytes(str);

		fs.Write(data, 0, data.Length);

		fs.Close();

		return true;
	}

	private string getMapInfoString(EditorTile tile, bool isEndPoint)
	{
		string res = "";
		// A cell with no base of its own and no base parent becomes an empty field.
		if (tile.BaseTile == null && tile.ParentPos[(int)TileLayer.Base] == Vector2Int.one * -1)
		{
			return res;
		}
		if (tile.BaseTile == null && tile.ParentPos[(int)TileLayer.Base] == Vector2Int.one * -1 && tile.UpperTile == null && tile.ParentPos[(int)TileLayer.Upper] == Vector2Int.one * -1)
		{
			return res;
		}

		string name;
		if (tile.BaseTile == null)
		{
			Vector2Int pos = tile.ParentPos[(int)TileLayer.Base];
			if (pos == Vector2Int.one * -1)
			{
				Debug.LogError(pos + "处，未设置地面块");
				return res;
			}
			// The cell is covered by a larger base tile, so the name comes from the anchor in
			// TerrainEditManager's grid, not from the passed array.
			name = TerrainEditManager.Instance.Tiles[pos.x, pos.y].BaseTile.name;
		}
		else
		{
			name = tile.BaseTile.name;
		}
		string baseName = name;
		// The text before the first underscore must be a TileMode name, or Enum.Parse throws.
		TileMode mode = (TileMode)System.Enum.Parse(typeof(TileMode), baseName.Split('_')[0]);


		// Field order is end marker, box marker, ground code, block code, virtual marker. An
		// end-point road that is not broken, under a non-virtual box, gives "*&101"; plain water
		// with nothing above gives "200".
		if (isEndPoint)
		{
			res += "*";
		}

		if (tile.UpperTile != null || tile.ParentPos[(int)TileLayer.Upper] != Vector2Int.one * -1)
		{
			if (tile.UpperTile == null)
			{
				Vector2Int pos = tile.ParentPos[(int)TileLayer.Upper];
				name = TerrainEditManager.Instance.Tiles[pos.x, pos.y].UpperTile.name;
			}
			else
			{
				name = tile.UpperTile.name;
			}
			if ((TileMode)System.Enum.Parse(typeof(TileMode), name.Split('_')[0]) == TileMode.Box)
			{
				res += "&";
			}
		}

		//地面属性
		switch (mode)
		{
			case TileMode.Road:
				// Road records flagged IsBroken get 3 instead of 1.
				if (TSingleton<CfgManager>.Instance.GetTable<TileInfoTable>().GetRecord(baseName).IsBroken)
				{
					res += "3";
				}
				else
				{
					res += "1";
				}
				break;
			case TileMode.Water:
				res += "2";
				break;
			default:
				//无资源
				break;
		}


		//虚体阻挡
		if (tile.UpperTile != null || tile.ParentPos[(int)TileLayer.Upper] != Vector2Int.one * -1)
		{
			// The upper tile's config decides: virtual gives "00", anything else "01"; with no
			// upper tile it is "00".
			if (TSingleton<CfgManager>.Instance.GetTable<TileInfoTable>().GetRecord(name).IsVirtual)
			{
				res += "00";
			}
			else
			{
				res += "01";
			}
		}
		else
		{
			res += "00";
		}

		// 虚体阻挡
		if (tile.UpperTile != null || tile.ParentPos[(int)TileLayer.Upper] != Vector2Int.one * -1)
		{
			if (TSingleton<CfgManager>.Instance.GetTable<TileInfoTable>().GetRecord(name).IsVirtual)
			{
				res += "+";
			}
		}

		return res;
	}

	/// <summary>
	/// Only a layer's anchor, whose ChildPos is non-empty, writes that layer, so covered cells stay
	/// empty and each tile is rebuilt once. Layers are joined by spaces, as in
	/// "&lt;mode&gt;_&lt;id&gt;_&lt;rotation&gt; &lt;mode&gt;_&lt;id&gt;_&lt;rotation&gt;". A
	/// missing base leaves a leading space, which ParseUnit skips.
	/// </summary>
	private string getTerrainInfoString(EditorTile Tile)
	{
		string res = "";
		if (Tile.BaseTile != null && Tile.ChildPos[(int)TileLayer.Base].Count > 0)
		{
			string[] info = Tile.BaseTile.name.Split('_');
			TileMode mode = (TileMode)System.Enum.Parse(typeof(TileMode), info[0]);
			int id = int.Parse(info[1]);
			// Rotation is written as a rounded world yaw in the range 0 to 360, which Parse
			// applies again around the up axis.
			int rotation = Mathf.RoundToInt(Tile.BaseTile.transform.rotation.eulerAngles.y);
			res += $"{(int)mode}_{id}_{rotation}";
		}
		if (Tile.UpperTile != null && Tile.ChildPos[(int)TileLayer.Upper].Count > 0)
		{
			res += " ";
			string[] info = Tile.UpperTile.name.Split('_');
			TileMode mode = (TileMode)System.Enum.Parse(typeof(TileMode), info[0]);
			int id = int.Parse(info[1]);
			int rotation = Mathf.RoundToInt(Tile.UpperTile.transform.rotation.eulerAngles.y);
			res += $"{(int)mode}_{id}_{rotation}";
		}
		// The moving wall has no ChildPos check and is written whenever it is present.
		if (Tile.moveTile != null)
		{
			res += " ";
			string[] info = Tile.moveTile.name.Split('_');
			TileMode mode = (TileMode)System.Enum.Parse(typeof(TileMode), info[0]);
			int id = int.Parse(info[1]);
			int rotation = Mathf.RoundToInt(Tile.moveTile.transform.rotation.eulerAngles.y);
			res += $"{(int)mode}_{id}_{rotation}";
		}

		return res;
	}
}
