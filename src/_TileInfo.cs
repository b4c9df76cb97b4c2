/*
 * One row of tile data kept in ARecord's datas store and keyed by ID; each getter unboxes the
 * enum, vector or nested dictionary value the constructor stored under the same name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class _TileInfo : ARecord
{
    public int ID
    {
        get
        {
            return (int)datas["ID"];
        }
    }
    public string Name
    {
        get
        {
            return (string)datas["Name"];
        }
    }
    public _TileType Type
    {
        get
        {
            return (_TileType)datas["Type"];
        }
    }
    /// <summary>
    /// Occupancy is a Vector2Int, so the getter returns a copy and changing it leaves the record
    /// unchanged.
    /// </summary>
    public Vector2Int Occupancy
    {
        get
        {
            return (Vector2Int)datas["Occupancy"];
        }
    }
    public float Weight
    {
        get
        {
            return (float)datas["Weight"];
        }
    }
    public string Res
    {
        get
        {
            return (string)datas["Res"];
        }
    }
    public string Thumbnail
    {
        get
        {
            return (string)datas["Thumbnail"];
        }
    }
    public TileAbilityType TileAbilityTypes
    {
        get
        {
            return (TileAbilityType)datas["TileAbilityTypes"];
        }
    }
    /// <summary>
    /// Returns the stored dictionary itself, so edits through it change the record; the outer key
    /// is an ability type and the inner map holds that ability's string arguments.
    /// </summary>
    public Dictionary<TileAbilityType, Dictionary<string, string>> TileAbilityArgs
    {
        get
        {
            return (Dictionary<TileAbilityType, Dictionary<string, string>>)datas["TileAbilityArgs"];
        }
    }

    public _TileInfo(
        int ID, 
        string Name, 
        _TileType Type, 
        Vector2Int Occupancy, 
        float Weight, 
        string Res, 
        string Thumbnail, 
        TileAbilityType TileAbilityTypes, 
        Dictionary<TileAbilityType, Dictionary<string, string>> TileAbilityArgs        )
    {
        datas["ID"] = ID;
        datas["Name"] = Name;
        datas["Type"] = Type;
        datas["Occupancy"] = Occupancy;
        datas["Weight"] = Weight;
        datas["Res"] = Res;
        datas["Thumbnail"] = Thumbnail;
        datas["TileAbilityTypes"] = TileAbilityTypes;
        datas["TileAbilityArgs"] = TileAbilityArgs;
    }

    /// <summary>
    /// ID 12 gives 12, the key _TileInfoTable.GetRecord(12) builds.
    /// </summary>
    public string GetPrimaryKey()
    {
        return $"{ID}";
    }
}
