/*
 * Stores one identifier and the game time it was recorded; the combo and throttling classes read
 * it. The int constructor and Recover keep only the last two decimal digits, so 1203 becomes 3,
 * while DataWriting stores the value unchanged. The parameterless constructor leaves both fields
 * at zero.
 */
using UnityEngine;

public class TrapComboData
{
    private int PropType;
    private float PropTime;

    public TrapComboData(int type)
    {
        PropType = type % 100;
        PropTime = Time.time ;
    }
    
    public TrapComboData(TrapBase type)
    {
        PropType = type.GetInstanceID();
        PropTime = Time.time ;
    }
    public TrapComboData()
    {
        
    }

    public int GetPropType()
    {
        return PropType;
    }

    public float GetPropTime()
    {
        return PropTime;
    }

    public void SetPropTime()
    {
        PropTime = Time.time ;
    }

    public void Recover(int type)
    {
        PropType = type % 100;
        PropTime = Time.time ;
    }

    public void DataWriting( int trapID)
    {
        PropType = trapID;
        PropTime = Time.time;
    }
}
