/*
 * Wraps one enemy generation row as read-only typed properties over the inherited datas store. The
 * row is identified by ID, Round and Mode together. The constructor writes each argument under a
 * string key, and each getter casts the entry under that same key back, so the two sides must use
 * identical key strings. Collection fields such as BornPoint, EnemyNum and AdditionalBuff are each
 * stored under a single key as passed in.
 */
using System.Collections.Generic;
using UnityEngine;
public class EnemyGeneratorInfo:ARecord
{
    public int ID
    {
        get
        {
            return (int)datas["ID"];
        }
    }
    public  int Round
    {
        get
        {
            return (int)datas["Round"];
        }
    }
    public  LevelMode Mode
    {
        get
        {
            return (LevelMode)datas["Mode"];
        }
    }
    public  float Interval
    {
        get
        {
            return (float)datas["Interval"];
        }
    }
    public  List<List<Vector2Int>> BornPoint
    {
        get
        {
            return (List<List<Vector2Int>>)datas["BornPoint"];
        }
    }
    public  Vector2Int[] TargetPoint
    {
        get
        {
            return (Vector2Int[])datas["TargetPoint"];
        }
    }
    public  List<List<Vector2Int>> EnemyNum
    {
        get
        {
            return (List<List<Vector2Int>>)datas["EnemyNum"];
        }
    }
    public float BornSpeed
    {
        get
        {
            return (float)datas["BornSpeed"];
        }
    }
    public  List<Dictionary<string, float>> AdditionalBuff
    {
        get
        {
            return (List<Dictionary<string, float>>)datas["AdditionalBuff"];
        }
    }
    public bool IsSuperRound
    {
        get
        {
            return (bool)datas["IsSuperRound"];
        }
    }
    public EnemyGeneratorInfo(int ID, int Round, LevelMode Mode, float Interval, List<List<Vector2Int>> BornPoint, Vector2Int[] TargetPoint, List<List<Vector2Int>> EnemyNum, float BornSpeed, List<Dictionary<string, float>> AdditionalBuff, bool IsSuperRound)
    {
        datas["ID"] = ID;
        datas["Round"] = Round;
        datas["Mode"]= Mode;
        datas["Interval"]= Interval;
        datas["BornPoint"]= BornPoint;
        datas["TargetPoint"]= TargetPoint;
        datas["EnemyNum"]= EnemyNum;
        datas["BornSpeed"]= BornSpeed;
        datas["AdditionalBuff"]= AdditionalBuff;
        datas["IsSuperRound"]= IsSuperRound;
    }

    public string GetPrimaryKey()
    {
        // Joins the three key parts with underscores. For example, ID 3 and Round 2 give "3_2_"
        // followed by Mode's enum name, or its number if no name matches. One ID can therefore
        // hold a separate row for each round and mode.
        return ID+"_"+Round+"_"+Mode;
    }
}
