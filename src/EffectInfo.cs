/// <summary>
/// Holds one effect configuration row as read-only typed properties over the inherited datas store.
/// The constructor writes each argument under a string key, and each getter reads the same key back
/// with a cast to its property type. The key strings in a getter and in the constructor must match
/// exactly; a key renamed on one side leaves the getter reading a different or absent entry.
/// GetPrimaryKey turns ID into its decimal text, which EffectInfoTable uses as the lookup key.
/// </summary>
public class EffectInfo:ARecord
{
    public int ID
    {
        get
        {
            return (int)datas["ID"];
        }
    }
    public string Note
    {
        get
        {
            return (string)datas["Note"];
        }
    }
    public string Path
    {
        get
        {
            return (string)datas["Path"];
        }
    }
    public int Type
    {
        get
        {
            return (int)datas["Type"];
        }
    }
    public bool IsFollow
    {
        get
        {
            return (bool)datas["IsFollow"];
        }
    }
    public bool Instance
    {
        get
        {
            return (bool)datas["Instance"];
        }
    }
    public float Duration
    {
        get
        {
            return (float)datas["Duration"];
        }
    }
    public bool IsPool
    {
        get
        {
            return (bool)datas["IsPool"];
        }
    }
    public int PoolCount
    {
        get
        {
            return (int)datas["PoolCount"];
        }
    }
    public float Scale
    {
        get
        {
            return (float)datas["Scale"];
        }
    }
    public bool IsPreload
    {
        get
        {
            return (bool)datas["IsPreload"];
        }
    }
    public EffectInfo(int ID, string Note, string Path, int Type, bool IsFollow, bool Instance, float Duration, bool IsPool, int PoolCount, float Scale, bool IsPreload)
    {
        datas["ID"] = ID;
        datas["Note"] = Note;
        datas["Path"] = Path;
        datas["Type"] = Type;
        datas["IsFollow"] = IsFollow;
        datas["Instance"] = Instance;
        datas["Duration"] = Duration;
        datas["IsPool"] = IsPool;
        datas["PoolCount"] = PoolCount;
        datas["Scale"] = Scale;
        datas["IsPreload"] = IsPreload;
    }
    public string GetPrimaryKey()
    {
        // Concatenating with the empty string converts the int to its decimal text, so ID 42 gives
        // "42".
        return ID + "";
    }
}
