/*
 * One row of boss settings stored in ARecord's datas store. The key is Level alone, so at most one
 * row per level can be reached by key, and BossID plays no part in lookup.
 */
using System;
using UnityEngine;

[Serializable]
public class BossCommonConfig : ARecord
{
    public int Level
    {
        get
        {
            return (int)datas["Level"];
        }
    }
    public int BossID
    {
        get
        {
            return (int)datas["BossID"];
        }
    }
    /// <summary>
    /// The array getters return the stored array itself, so writing into Health, RelaxTime or
    /// JumpPoints changes the record for every later reader.
    /// </summary>
    public int[] Health
    {
        get
        {
            return (int[])datas["Health"];
        }
    }
    public int[] RelaxTime
    {
        get
        {
            return (int[])datas["RelaxTime"];
        }
    }
    public Vector2Int BornPoint
    {
        get
        {
            return (Vector2Int)datas["BornPoint"];
        }
    }
    public Vector2Int TargetPoint
    {
        get
        {
            return (Vector2Int)datas["TargetPoint"];
        }
    }
    public Vector2Int[] JumpPoints
    {
        get
        {
            return (Vector2Int[])datas["JumpPoints"];
        }
    }
    public int DisplayRound
    {
        get
        {
            return (int)datas["DisplayRound"];
        }
    }
    public int Damage
    {
        get
        {
            return (int)datas["Damage"];
        }
    }

    public BossCommonConfig(
        int Level, 
        int BossID, 
        int[] Health, 
        int[] RelaxTime, 
        Vector2Int BornPoint, 
        Vector2Int TargetPoint, 
        Vector2Int[] JumpPoints, 
        int DisplayRound, 
        int Damage        )
    {
        datas["Level"] = Level;
        datas["BossID"] = BossID;
        datas["Health"] = Health;
        datas["RelaxTime"] = RelaxTime;
        datas["BornPoint"] = BornPoint;
        datas["TargetPoint"] = TargetPoint;
        datas["JumpPoints"] = JumpPoints;
        datas["DisplayRound"] = DisplayRound;
        datas["Damage"] = Damage;
    }

    /// <summary>
    /// Level 4 gives the key 4, the same string BossCommonConfigTable.GetRecord(4) builds.
    /// </summary>
    public string GetPrimaryKey()
    {
        return $"{Level}";
    }
}
