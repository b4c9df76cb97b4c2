/*
 * Keeps lookup tables, by tile mode and then numeric ID, of the tile prefabs and their thumbnail
 * sprites under Resources. Prefabs are loaded in the constructor and thumbnails on the first
 * request, and both tables are cached after that. The ID is the text after the first underscore in
 * the asset name. Mode2Layer maps each mode to the grid layer that BrushTool uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TileLoader : TSingleton<TileLoader>
{
    const string Path = "Prefabs/TerrainEdit/";
    const string Path_Thumbnail = "Prefabs/TerrainEdit/PrefabsTexture/";
    /// <summary>
    /// Filled once by the constructor and returned as is by GetTilesDic, so changes made by callers
    /// stay in the cache.
    /// </summary>
    Dictionary<TileMode, Dictionary<int, GameObject>> Dic = new Dictionary<TileMode, Dictionary<int, GameObject>>();
    Dictionary<TileMode, Dictionary<int, Sprite>> Dic_Sprite;
    TileLoader()
    {
        Load();
    }

    private void Load()
    {
        foreach (TileMode _tileMode in Enum.GetValues(typeof(TileType)))
        {
            Dictionary<int, GameObject> _prefabDic = new Dictionary<int, GameObject>();
            // Loads every prefab in the folder named after the mode, such as
            // Prefabs/TerrainEdit/Road.
            GameObject[] goArray = Resources.LoadAll<GameObject>(Path + _tileMode.ToString());
            foreach (GameObject go in goArray)
            {
                // The ID comes from the name: "Road_3" gives 3. A name with no underscore or a
                // non-numeric second part throws, and a repeated ID makes Add throw.
                int _id = int.Parse(go.name.Split('_')[1]);
                _prefabDic.Add(_id, go);
            }
            Dic.Add(_tileMode, _prefabDic);
        }
    }

    public Dictionary<TileMode, Dictionary<int, GameObject>> GetTilesDic()
    {
        return Dic;
    }

    public Dictionary<TileMode, Dictionary<int, Sprite>> GetTileThumbnailDic()
    {
        // Thumbnails are built on the first call only, and later calls return the same
        // dictionaries.
        if (Dic_Sprite != null)
        {
            return Dic_Sprite;
        }
        Dic_Sprite = new Dictionary<TileMode, Dictionary<int, Sprite>>();
        foreach (TileMode _tileMode in Enum.GetValues(typeof(TileType)))
        {
            Dictionary<int, Sprite> _prefabDic = new Dictionary<int, Sprite>();
            Sprite[] spArray = Resources.LoadAll<Sprite>(Path_Thumbnail + _tileMode.ToString());
            foreach (Sprite sp in spArray)
            {
                int _id = int.Parse(sp.name.Split('_')[1]);
                _prefabDic.Add(_id, sp);
            }
            Dic_Sprite.Add(_tileMode, _prefabDic);
        }
        return Dic_Sprite;
    }
}

public class TileModeTranslation
{
    public static TileLayer Mode2Layer(TileMode mode)
    {
        // Road and Water lie on the Base layer, and every other mode lies on the Upper layer.
        if (mode == TileMode.Road || mode == TileMode.Water)
        {
            return TileLayer.Base;
        }
        else
        {
            return TileLayer.Upper;
        }
    }
}
