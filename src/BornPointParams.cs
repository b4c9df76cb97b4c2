/*
 * One row of spawn-point parameters, kept in ARecord's datas store and keyed by ID alone; each
 * property unboxes the value the constructor stored under the same name.
 */
using System;
using UnityEngine;

[Serializable]
public class BornPointParams : ARecord
{
    public int ID
    {
        get
        {
            return (int)datas["ID"];
        }
    }
    public float FlyOffset
    {
        get
        {
            return (float)datas["FlyOffset"];
        }
    }
    /// <summary>
    /// Vector3 is a struct, so these getters return copies; changing a returned value does not
    /// change the record.
    /// </summary>
    public Vector3 BornPointColor
    {
        get
        {
            return (Vector3)datas["BornPointColor"];
        }
    }
    public float MinAlpha
    {
        get
        {
            return (float)datas["MinAlpha"];
        }
    }
    public Vector3 Forward
    {
        get
        {
            return (Vector3)datas["Forward"];
        }
    }
    public float RotateCyclicalTime
    {
        get
        {
            return (float)datas["RotateCyclicalTime"];
        }
    }

    public BornPointParams(
        int ID, 
        float FlyOffset, 
        Vector3 BornPointColor, 
        float MinAlpha, 
        Vector3 Forward, 
        float RotateCyclicalTime        )
    {
        datas["ID"] = ID;
        datas["FlyOffset"] = FlyOffset;
        datas["BornPointColor"] = BornPointColor;
        datas["MinAlpha"] = MinAlpha;
        datas["Forward"] = Forward;
        datas["RotateCyclicalTime"] = RotateCyclicalTime;
    }

    public string GetPrimaryKey()
    {
        return $"{ID}";
    }
}
