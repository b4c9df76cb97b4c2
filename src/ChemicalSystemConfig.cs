/*
 * One row of tuning values covering temperature, ice, fire, poison, velocity and electric
 * settings, stored in ARecord's datas store and keyed by ID. Every property unboxes the value the
 * constructor stored under the same name, so a constructor line and its getter must use the same
 * key string exactly, including DefualtElectricParams as spelled. The row holds no logic; how the
 * values combine is decided by the code that reads them.
 */
using System;
using UnityEngine;

[Serializable]
public class ChemicalSystemConfig : ARecord
{
    public int ID
    {
        get
        {
            return (int)datas["ID"];
        }
    }
    /// <summary>
    /// TemperatureRange is a Vector2Int, so its two bounds are whole numbers even though the other
    /// temperature values are floats; unboxing returns a copy.
    /// </summary>
    public Vector2Int TemperatureRange
    {
        get
        {
            return (Vector2Int)datas["TemperatureRange"];
        }
    }
    /// <summary>
    /// Each float getter throws InvalidCastException if the stored value is boxed as another
    /// numeric type, such as a double; the typed constructor rules that out for the rows it builds.
    /// </summary>
    public float FireFadeRate
    {
        get
        {
            return (float)datas["FireFadeRate"];
        }
    }
    public float IceTemperature
    {
        get
        {
            return (float)datas["IceTemperature"];
        }
    }
    public float IceMeltFactor
    {
        get
        {
            return (float)datas["IceMeltFactor"];
        }
    }
    public float FrozenThreshold
    {
        get
        {
            return (float)datas["FrozenThreshold"];
        }
    }
    public float FrozenDuration
    {
        get
        {
            return (float)datas["FrozenDuration"];
        }
    }
    public float BurnThreshold
    {
        get
        {
            return (float)datas["BurnThreshold"];
        }
    }
    public float TemperatureConductFactor
    {
        get
        {
            return (float)datas["TemperatureConductFactor"];
        }
    }

    public float TemperatureDownFactor
    {
        get
        {
            return (float)datas["TemperatureDownFactor"];
        }
    }

    public float Velocity2RotateFactor
    {
        get
        {
            return (float)datas["Velocity2RotateFactor"];
        }
    }
    public float Velocity2DamageFactor
    {
        get
        {
            return (float)datas["Velocity2DamageFactor"];
        }
    }
    public float Velocity2TranslateFactor
    {
        get
        {
            return (float)datas["Velocity2TranslateFactor"];
        }
    }
    public float MinVelocity
    {
        get
        {
            return (float)datas["MinVelocity"];
        }
    }
    public float PoisonDuration
    {
        get
        {
            return (float)datas["PoisonDuration"];
        }
    }
    public float BurnDuration
    {
        get
        {
            return (float)datas["BurnDuration"];
        }
    }
    public float PoisonDecelerationRate
    {
        get
        {
            return (float)datas["PoisonDecelerationRate"];
        }
    }
    public float PoisonDamage
    {
        get
        {
            return (float)datas["PoisonDamage"];
        }
    }
    public float BurnDamage
    {
        get
        {
            return (float)datas["BurnDamage"];
        }
    }
    public float FireCloudDuration
    {
        get
        {
            return (float)datas["FireCloudDuration"];
        }
    }
    public float PoisonCloudDuration
    {
        get
        {
            return (float)datas["PoisonCloudDuration"];
        }
    }
    public float ElectricJudgeInterval
    {
        get
        {
            return (float)datas["ElectricJudgeInterval"];
        }
    }
    /// <summary>
    /// Returns the array the constructor was given, not a copy, so the caller and the record share
    /// its elements.
    /// </summary>
    public float[] DefualtElectricParams
    {
        get
        {
            return (float[])datas["DefualtElectricParams"];
        }
    }

    /// <summary>
    /// Arguments are positional and most are floats, so swapping two of them still compiles;
    /// callers must pass them in exactly this order.
    /// </summary>
    public ChemicalSystemConfig(
        int ID, 
        Vector2Int TemperatureRange, 
        float FireFadeRate, 
        float IceTemperature, 
        float IceMeltFactor, 
        float FrozenThreshold, 
        float FrozenDuration, 
        float BurnThreshold, 
        float TemperatureConductFactor, 
        float TemperatureDownFactor, 
        float Velocity2RotateFactor, 
        float Velocity2DamageFactor, 
        float Velocity2TranslateFactor, 
        float MinVelocity, 
        float PoisonDuration, 
        float BurnDuration, 
        float PoisonDecelerationRate, 
        float PoisonDamage, 
        float BurnDamage, 
        float FireCloudDuration, 
        float PoisonCloudDuration, 
        float ElectricJudgeInterval, 
        float[] DefualtElectricParams        )
    {
        datas["ID"] = ID;
        datas["TemperatureRange"] = TemperatureRange;
        datas["FireFadeRate"] = FireFadeRate;
        datas["IceTemperature"] = IceTemperature;
        datas["IceMeltFactor"] = IceMeltFactor;
        datas["FrozenThreshold"] = FrozenThreshold;
        datas["FrozenDuration"] = FrozenDuration;
        datas["BurnThreshold"] = BurnThreshold;
        datas["TemperatureConductFactor"] = TemperatureConductFactor;
        datas["TemperatureDownFactor"] = TemperatureDownFactor;
        datas["Velocity2RotateFactor"] = Velocity2RotateFactor;
        datas["Velocity2DamageFactor"] = Velocity2DamageFactor;
        datas["Velocity2TranslateFactor"] = Velocity2TranslateFactor;
        datas["MinVelocity"] = MinVelocity;
        datas["PoisonDuration"] = PoisonDuration;
        datas["BurnDuration"] = BurnDuration;
        datas["PoisonDecelerationRate"] = PoisonDecelerationRate;
        datas["PoisonDamage"] = PoisonDamage;
        datas["BurnDamage"] = BurnDamage;
        datas["FireCloudDuration"] = FireCloudDuration;
        datas["PoisonCloudDuration"] = PoisonCloudDuration;
        datas["ElectricJudgeInterval"] = ElectricJudgeInterval;
        datas["DefualtElectricParams"] = DefualtElectricParams;
    }

    /// <summary>
    /// Keyed by ID alone: ID 1 gives 1, matching ChemicalSystemConfigTable.GetRecord(1).
    /// </summary>
    public string GetPrimaryKey()
    {
        return $"{ID}";
    }
}
