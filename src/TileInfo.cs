/*
 * Holds one tile type's configuration as read-only properties over the inherited datas store,
 * keyed by Name rather than a numeric ID. The constructor writes each argument under a key
 * matching its property name, including the lowercase hasDamage. Each getter casts the entry under
 * that key back to its type. The Points and WallMask arrays are each stored under one key as
 * passed in.
 */
using UnityEngine;
public class TileInfo:ARecord
{
    public string Name
    {
        get
        {
            return (string)datas["Name"];
        }
    }
    public  Vector2Int[] Points
    {
        get
        {
            return (Vector2Int[])datas["Points"];
        }
    }
    public int IsMoveTrack
    {
        get
        {
            return (int)datas["IsMoveTrack"];
        }
    }
    public int MoveTileType
    {
        get
        {
            return (int)datas["MoveTileType"];
        }
    }
    public bool IsBroken
    {
        get
        {
            return (bool)datas["IsBroken"];
        }
    }
    public float hasDamage
    {
        get
        {
            return (float)datas["hasDamage"];
        }
    }
    public bool IsVirtual
    {
        get
        {
            return (bool)datas["IsVirtual"];
        }
    }
    public float ObstacleWeight
    {
        get
        {
            return (float)datas["ObstacleWeight"];
        }
    }
    public int[] WallMask
    {
        get
        {
            return (int[])datas["WallMask"];
        }
    }
    public float MoveSpeed
    {
        get
        {
            return (float)datas["MoveSpeed"];
        }
    }
    public TileInfo(string Name, Vector2Int[] Points, int IsMoveTrack, int MoveTileType, bool IsBroken, float hasDamage, bool IsVirtual, float ObstacleWeight, int[] WallMask, float MoveSpeed)
    {
        datas["Name"] = Name;
        datas["Points"] = Points;
        datas["IsMoveTrack"] = IsMoveTrack;
        datas["MoveTileType"] = MoveTileType;
        datas["IsBroken"] = IsBroken;
        datas["hasDamage"] = hasDamage;
        datas["IsVirtual"] = IsVirtual;
        datas["ObstacleWeight"] = ObstacleWeight;
        datas["WallMask"] = WallMask;
        datas["MoveSpeed"] = MoveSpeed;
    }

    public string GetPrimaryKey()
    {
        // A null Name becomes the empty key, and TileInfoTable.GetRecord maps a null argument the
        // same way, so both sides build the same lookup string.
        return Name ?? "";
    }
}
