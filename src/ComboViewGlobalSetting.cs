/*
 * One row of combo display settings kept in ARecord's datas store; unlike the other tables its ID
 * is a string, so the key is the ID text itself.
 */
using System;
using UnityEngine;

[Serializable]
public class ComboViewGlobalSetting : ARecord
{
    public string ID
    {
        get
        {
            return (string)datas["ID"];
        }
    }
    /// <summary>
    /// ComboMaxCount and MaxChangeCount are unboxed as int, so they must be stored as int and not
    /// as float.
    /// </summary>
    public int ComboMaxCount
    {
        get
        {
            return (int)datas["ComboMaxCount"];
        }
    }
    public float ScaleDelta
    {
        get
        {
            return (float)datas["ScaleDelta"];
        }
    }
    public int MaxChangeCount
    {
        get
        {
            return (int)datas["MaxChangeCount"];
        }
    }
    public float OriginScale
    {
        get
        {
            return (float)datas["OriginScale"];
        }
    }
    public float StayDuration
    {
        get
        {
            return (float)datas["StayDuration"];
        }
    }

    public ComboViewGlobalSetting(
        string ID, 
        int ComboMaxCount, 
        float ScaleDelta, 
        int MaxChangeCount, 
        float OriginScale, 
        float StayDuration        )
    {
        datas["ID"] = ID;
        datas["ComboMaxCount"] = ComboMaxCount;
        datas["ScaleDelta"] = ScaleDelta;
        datas["MaxChangeCount"] = MaxChangeCount;
        datas["OriginScale"] = OriginScale;
        datas["StayDuration"] = StayDuration;
    }

    /// <summary>
    /// The interpolation returns the ID text unchanged, so GetRecord must be given exactly the same
    /// text, with matching case.
    /// </summary>
    public string GetPrimaryKey()
    {
        return $"{ID}";
    }
}
