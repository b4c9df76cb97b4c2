/*
 * Holds one row of the per-level, per-round music variation table in the datas store inherited
 * from ARecord; each property unboxes the value the constructor stored under its column name.
 * Unboxing needs the exact stored type, so an int stored where a float is read throws
 * InvalidCastException.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioVariations : ARecord
{
    public int ID
    {
        get
        {
            return (int)datas["ID"];
        }
    }
    public int Waves
    {
        get
        {
            return (int)datas["Waves"];
        }
    }
    public string AudioPath
    {
        get
        {
            return (string)datas["AudioPath"];
        }
    }
    public float ReductionRate
    {
        get
        {
            return (float)datas["ReductionRate"];
        }
    }
    public float ReduceTime
    {
        get
        {
            return (float)datas["ReduceTime"];
        }
    }
    public float IncreaseRate
    {
        get
        {
            return (float)datas["IncreaseRate"];
        }
    }
    public float IncreaseTime
    {
        get
        {
            return (float)datas["IncreaseTime"];
        }
    }

    public AudioVariations(
        int ID, 
        int Waves, 
        string AudioPath, 
        float ReductionRate, 
        float ReduceTime, 
        float IncreaseRate, 
        float IncreaseTime        )
    {
        datas["ID"] = ID;
        datas["Waves"] = Waves;
        datas["AudioPath"] = AudioPath;
        datas["ReductionRate"] = ReductionRate;
        datas["ReduceTime"] = ReduceTime;
        datas["IncreaseRate"] = IncreaseRate;
        datas["IncreaseTime"] = IncreaseTime;
    }

    /// <summary>
    /// Matches the key AudioVariationsTable.GetRecord builds: ID 2 and Waves 3 give 2_3.
    /// </summary>
    public string GetPrimaryKey()
    {
        return $"{ID}_{Waves}";
    }
}
