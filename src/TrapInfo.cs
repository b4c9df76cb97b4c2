/*
 * Read-only trap record that keeps every column in the datas dictionary inherited from ARecord,
 * keyed by property name. Each getter casts its entry back to the property type, so a missing key
 * throws and a value stored with another type throws InvalidCastException. The primary key is the
 * ID as a string, the same format TrapInfoTable.GetRecord builds for lookup.
 */
using UnityEngine;

public class TrapInfo : ARecord
{
    public int ID
    {
        get { return (int)datas["ID"]; }
    }

    public string Name
    {
        get { return (string)datas["Name"]; }
    }

    public TrapType Type
    {
        // The cast succeeds only if the stored value is a boxed TrapType, as the constructor
        // stores it.
        get { return (TrapType)datas["Type"]; }
    }
    public string Info
    {
        get { return (string)datas["Info"]; }
    }
    public string Story
    {
        get { return (string)datas["Story"]; }
    }
    public int Level //递进等级，默认为0，复制创造时累加
    {
        get { return (int)datas["Level"]; }
    }
    public Vector2Int[] Occupancy//表示由多少件零件构成 多件零件以数组形式表示 后续Instantiate后 可根据長度是否大于1检测是否为复合零件
    {
        get { return (Vector2Int[])datas["Occupancy"]; }
    }

    public int NextLevelID//0表示无 注意不要自关联 否则复制时死循环
    {
        get { return (int)datas["NextLevelID"]; }
    }
    public string UpgradeInfo
    {
        get { return (string)datas["UpgradeInfo"]; }
    }

    public string Res
    {
        get { return (string)datas["Res"]; }
    }
    public string ClassName
    {
        get { return (string)datas["ClassName"]; }
    }

    /// <summary>
    /// All eleven keys are written here, which is what lets every getter find its entry.
    /// </summary>
    public TrapInfo(int ID, string Name, TrapType Type, string Info, string Story, int Level, Vector2Int[] Occupancy, int NextLevelID,
        string UpgradeInfo, string Res, string ClassName)
    {
        this.datas["ID"] = ID;
        this.datas["Name"] = Name;
        this.datas["Type"] = Type;
        this.datas["Info"] = Info;
        this.datas["Story"] = Story;
        this.datas["Level"] = Level;
        this.datas["Occupancy"] = Occupancy;
        this.datas["NextLevelID"] = NextLevelID;
        this.datas["UpgradeInfo"] = UpgradeInfo;
        this.datas["Res"] = Res;
        this.datas["ClassName"] = ClassName;
    }

    public string GetPrimaryKey()
    {
        // Must stay in step with TrapInfoTable.GetRecord's $"{ID}" lookup, or stored records can't
        // be found by ID.
        return $"{ID}";
    }
}
