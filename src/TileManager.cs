/*
 * Singleton lookup for tile definitions read from a config table. Init loads each record's prefab
 * and thumbnail from Resources and groups the records by tile type. After that, callers fetch
 * info, type, thumbnails, per-type lists or newly instantiated tiles by ID. Unknown IDs or types
 * give null, or _TileType.Null for GetTileType.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileManager : TSingleton<TileManager>
{
    private _TileInfoTable tileInfoTable;
    private Dictionary<int, GameObject> tilePrefabs = new Dictionary<int, GameObject>();
    private Dictionary<int, Sprite> tileThumbnails = new Dictionary<int, Sprite>();
    private Dictionary<_TileType, List<_TileInfo>> tileInfos = new Dictionary<_TileType, List<_TileInfo>>();

    private TileManager() { }

    /// <summary>
    /// 初始化读取并存储数据信息
    /// </summary>
    public void Init()
    {
        // Must run before any lookup; a second call (the editor scene started again) reads the
        // table afresh.
        tileInfoTable = CfgManager.Instance.GetTable<_TileInfoTable>();
        // Clearing first lets a second Init succeed, since Dictionary.Add throws on a key already
        // present.
        tilePrefabs.Clear();
        tileThumbnails.Clear();
        tileInfos.Clear();
        foreach (_TileInfo tileInfo in tileInfoTable)
        {
            // IDs must be unique within the table or Add throws; Resources.Load gives null for a
            // missing path, and that null is stored as is.
            tilePrefabs.Add(tileInfo.ID, Resources.Load<GameObject>(tileInfo.Res));
            tileThumbnails.Add(tileInfo.ID, Resources.Load<Sprite>(tileInfo.Thumbnail));

            if (!tileInfos.ContainsKey(tileInfo.Type))
            {
                tileInfos.Add(tileInfo.Type, new List<_TileInfo>());
            }
            tileInfos[tileInfo.Type].Add(tileInfo);
        }
    }

    /// <summary>
    /// 读取网格类型
    /// </summary>
    public _TileType GetTileType(int ID)
    {
        _TileInfo tileInfo = GetTileInfo(ID);
        if(tileInfo == null)
        {
            return _TileType.Null;
        }
        return tileInfo.Type;
    }

    /// <summary>
    /// 读取网格信息
    /// </summary>
    public _TileInfo GetTileInfo(int ID)
    {
        return tileInfoTable.GetRecord(ID);
    }

    /// <summary>
    /// 读取某种类型的网格信息
    /// </summary>
    public _TileInfo[] GetTileInfos(_TileType tileType)
    {
        if (tileInfos.ContainsKey(tileType))
        {
            // ToArray returns a new array, so callers changing it leave the stored list untouched.
            return tileInfos[tileType].ToArray();
        }
        return null;
    }

    /// <summary>
    /// 读取网格缩略图
    /// </summary>
    public Sprite GetTileThumbnail(int tileID)
    {
        if (tileThumbnails.ContainsKey(tileID))
        {
            return tileThumbnails[tileID];
        }
        return null;
    }

    /// <summary>
    /// 读取网格实体对象
    /// </summary>
    public _Tile GetTile(int tileID)
    {
        if (tilePrefabs.ContainsKey(tileID))
        {
            // Every call instantiates a new copy of the prefab and adds a _Tile component carrying
            // the ID; the caller owns the returned object.
            _Tile tile = GameObject.Instantiate(tilePrefabs[tileID]).AddComponent<_Tile>();
            tile.ID = tileID;
            return tile;
        }
        return null;
    }
}
