/*
 * Reads a CSV map into a grid of Tile values, one cell per tile, while collecting the positions
 * marked as random walls and the end point. Parse resets this state and loads the text. It sizes
 * the grid from the row count and the first row's cell count, then decodes each cell with ParseID.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapDataParser : TSingleton<MapDataParser>
{
    private MapDataParser()
    {
    }

    public Tile[,] Tiles { get; private set; }

    public List<Vector2Int> RandomWallList { get; private set; }

    public Vector2Int EndPoint { get; private set; }

    public Vector3 CameraPos { get; private set; }

    public Vector3 CameraRot { get; private set; }

    public bool Parse(string path)
    {
        Init();

        var asset = Load(path);
        if (asset == null)
        {
            Debug.LogErrorFormat("[{0}]: Can not find map data in '{1}'.", GetType(), path);
            return false;
        }
        string[] idRow = asset.text.Split("\r\n".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);

        Tiles = new Tile[idRow.Length, idRow[0].Split(',').Length];

        int cellRow = 0;
        int cellCol = 0;
        foreach (var row in idRow)
        {
            string[] ids = row.Split(',');
            cellCol = 0;
            foreach (var id in ids)
            {
                Tiles[cellRow, cellCol] = ParseID(id, new Vector2Int(cellRow, cellCol));
                cellCol++;
            }
            cellRow++;
        }

        return true;
    }

    private void Init()
    {
        Tiles = null;
        RandomWallList = new List<Vector2Int>();
        // (-1,-1) means no end point has been found yet.
        EndPoint = Vector2Int.one * (-1);
    }

    /// <summary>
    /// 读取序列化好的地图信息
    /// </summary>
    private TextAsset Load(string path)
    {
        // Paths under TerrainEditManager.TempDataPath are loaded from Resources; all other paths
        // come from the AssetsManager cache.
        if (path.StartsWith(TerrainEditManager.TempDataPath))
        {
            return Resources.Load<TextAsset>(path);
        }

        return TSingleton<AssetsManager>.Instance.GetAssetFromCache<TextAsset>(path);
    }

    /// <summary>
    /// 解析地图数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private Tile ParseID(string id, Vector2Int pos)
    {
        // A cell may end in '+' (random wall) and start with '&' (normal wall) or '*' (end point);
        // the rest must be one digit for the type and two for the key. For example, "&203" is a
        // normal wall, "*100" is a road at the end point, "300" is a broken road and "" is sky.
        Tile ret = new Tile();

        if (id.Length == 0)
        {
            ret.type = TileType.Sky;
            return ret;
        }

        if (id[id.Length - 1] == '+')
        {
            RandomWallList.Add(pos);
            id = id.Remove(id.Length - 1);
        }

        switch (id[0])
        {
            case '&':
                {
                    ret.type = TileType.NormalWall;
                    id = id.Remove(0, 1);
                }
                break;
            case '*':
                {
                    EndPoint = pos;
                    id = id.Remove(0, 1);
                }
                break;
            default:
                break;
        }


        int type = int.Parse(id.Substring(0, 1));

        int key = int.Parse(id.Substring(1, 2));

        // With key 00 the type digit picks road, water or broken road; any other key makes the
        // tile a decorative wall unless it was already marked as a normal wall.
        if (key == 0)
        {
            switch (type) //地块类型
            {
                case 1: ret.type = TileType.Road; break;
                case 2: ret.type = TileType.Water; break;
                case 3: ret.type = TileType.Road; ret.IsBroken = true; break;
                default:
                    break;
            }
        }
        else
        {
            if (ret.type != TileType.NormalWall)
            {
                ret.type = TileType.DecorativeWall;
            }
        }

        return ret;
    }

    /// <summary>
    /// Only the random wall list is emptied; the grid and end point stay until the next Parse.
    /// </summary>
    public void Clear()
    {
        RandomWallList.Clear();
    }
}
