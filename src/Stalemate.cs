/// <summary>
/// Holds one stalemate configuration row as read-only properties over the inherited datas store.
/// The constructor writes each argument under a key named like its property, and each getter casts
/// that entry back, so the int and float types must match between the constructor and the getter.
/// GetPrimaryKey returns ID's decimal text for StalemateTable.
/// </summary>
public class Stalemate:ARecord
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
    public float Time
    {
        get
        {
            return (float)datas["Time"];
        }
    }
    public int MinCombo
    {
        get
        {
            return (int)datas["MinCombo"];
        }
    }
    public float AddCritNum
    {
        get
        {
            return (float)datas["AddCritNum"];
        }
    }
    public int MaxCrit
    {
        get
        {
            return (int)datas["MaxCrit"];
        }
    }
    public Stalemate(int ID, string Name, float Time, int MinCombo, float AddCritNum, int MaxCrit)
    {
        datas["ID"] = ID;
        datas["Name"] = Name;
        datas["Time"] = Time;
        datas["MinCombo"] = MinCombo;
        datas["AddCritNum"] = AddCritNum;
        datas["MaxCrit"] = MaxCrit;
    }

    public string GetPrimaryKey()
    {
        return ID + "";
    }
}
