/*
 * Holds one global settings row, keyed by a string ID, as read-only properties over the inherited
 * datas store. The constructor writes each argument under a string key, and each getter reads that
 * key back with a cast, so the literal key in a getter and in the constructor must stay identical.
 * List and vector settings such as ScreenScale, HPThreshold, SpeedThreshold, FocusCameraDirection
 * and WallStunParam are each stored whole under a single key.
 */
using System.Collections.Generic;
using UnityEngine;
public class GlobalSetting:ARecord
{
    public string ID
    {
        get
        {
            return (string)datas["ID"];
        }
    }
    public float TimeScale
    {
        get
        {
            return (float)datas["TimeScale"];
        }
    }
    public float TrapSell
    {
        get
        {
            return (float)datas["TrapSell"];
        }
    }
    public int BuffCoin
    {
        get
        {
            return (int)datas["BuffCoin"];
        }
    }
    public int ComboScore
    {
        get
        {
            return (int)datas["ComboScore"];
        }
    }
    public int HealthScore
    {
        get
        {
            return (int)datas["HealthScore"];
        }
    }
    public  List<Vector2Int> ScreenScale
    {
        get
        {
            return (List<Vector2Int>)datas["ScreenScale"];
        }
    }
    public float MinBrightness
    {
        get
        {
            return (float)datas["MinBrightness"];
        }
    }
    public float MaxBrightness
    {
        get
        {
            return (float)datas["MaxBrightness"];
        }
    }
    public  List<float> HPThreshold
    {
        get
        {
            return (List<float>)datas["HPThreshold"];
        }
    }
    public  List<float> SpeedThreshold
    {
        get
        {
            return (List<float>)datas["SpeedThreshold"];
        }
    }
    public  Vector3 FocusCameraDirection
    {
        get
        {
            // Vector3 is a struct, so the cast hands back a copy; changing x, y or z on the result
            // does not alter the stored setting.
            return (Vector3)datas["FocusCameraDirection"];
        }
    }
    public float CameraDelta
    {
        get
        {
            return (float)datas["CameraDelta"];
        }
    }
    public float ComboBuffTime
    {
        get
        {
            return (float)datas["ComboBuffTime"];
        }
    }
    /// <summary>
    /// The key string must read IntervalOfOomboCalculation in both this getter and the constructor.
    /// Changing it in only one place makes the getter look up a key the constructor never wrote.
    /// </summary>
    public float IntervalOfOomboCalculation
    {
        get
        {
            return (float)datas["IntervalOfOomboCalculation"];
        }
    }
    public float MoveTileHitDistanceFactor
    {
        get
        {
            return (float)datas["MoveTileHitDistanceFactor"];
        }
    }
    public  Vector3 WallStunParam
    {
        get
        {
            return (Vector3)datas["WallStunParam"];
        }
    }
    public GlobalSetting(string ID, float TimeScale, float TrapSell, int BuffCoin, int ComboScore, int HealthScore, List<Vector2Int> ScreenScale, float MinBrightness, float MaxBrightness, List<float> HPThreshold, List<float> SpeedThreshold, Vector3 FocusCameraDirection, float CameraDelta, float ComboBuffTime, float IntervalOfOomboCalculation, float MoveTileHitDistanceFactor, Vector3 WallStunParam)
    {
        datas["ID"] = ID;
        datas["TimeScale"]= TimeScale;
        datas["TrapSell"]= TrapSell;
        datas["BuffCoin"]= BuffCoin;
        datas["ComboScore"]= ComboScore;
        datas["HealthScore"]= HealthScore;
        datas["ScreenScale"]= ScreenScale;
        datas["MinBrightness"]= MinBrightness;
        datas["MaxBrightness"]= MaxBrightness;
        datas["HPThreshold"]= HPThreshold;
        datas["SpeedThreshold"]= SpeedThreshold;
        datas["FocusCameraDirection"]= FocusCameraDirection;
        datas["CameraDelta"]= CameraDelta;
        datas["ComboBuffTime"]= ComboBuffTime;
        datas["IntervalOfOomboCalculation"]= IntervalOfOomboCalculation;
        datas["MoveTileHitDistanceFactor"]= MoveTileHitDistanceFactor;
        datas["WallStunParam"]= WallStunParam;
    }

    public string GetPrimaryKey()
    {
        // A null ID becomes the empty string, and GlobalSettingTable.GetRecord maps a null
        // argument the same way. Both sides therefore build the same key for a record with a null
        // ID.
        return ID ?? "";
    }
}
