/// <summary>
/// Describes one enemy skill row as read-only properties over the inherited datas store. The
/// constructor writes every argument under a key named after its property, and each getter casts
/// the entry under that key back to its type. ClassName, CoolTime, Probability, Limit and
/// IntervalTime are only stored and returned here, with no range checks in this class.
/// GetPrimaryKey gives ID's decimal text as the table key.
/// </summary>
public class EnemySkillInfo:ARecord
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
    public string ClassName
    {
        get
        {
            return (string)datas["ClassName"];
        }
    }
    public int Type
    {
        get
        {
            return (int)datas["Type"];
        }
    }
    public float CoolTime
    {
        get
        {
            return (float)datas["CoolTime"];
        }
    }
    public float Probability
    {
        get
        {
            return (float)datas["Probability"];
        }
    }
    public int Limit
    {
        get
        {
            return (int)datas["Limit"];
        }
    }
    public float IntervalTime
    {
        get
        {
            return (float)datas["IntervalTime"];
        }
    }
    public EnemySkillInfo(int ID, string Name, string ClassName, int Type, float CoolTime, float Probability, int Limit, float IntervalTime)
    {
        datas["ID"] = ID;
        datas["Name"] = Name;
        datas["ClassName"] = ClassName;
        datas["Type"] = Type;
        datas["CoolTime"] = CoolTime;
        datas["Probability"] = Probability;
        datas["Limit"] = Limit;
        datas["IntervalTime"] = IntervalTime;
    }

    public string GetPrimaryKey()
    {
        return ID + "";
    }
}
