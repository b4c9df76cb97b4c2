/// <summary>
/// Per-level cap on one trap, stored in ARecord's datas dictionary and keyed by level and trap
/// joined with an underscore. For example, level 3 and trap 12 give "3_12", the same key
/// TrapLimitationInfoTable.GetRecord builds.
/// </summary>
public class TrapLimitationInfo : ARecord
{
    public int LevelID
    {
        get { return (int)datas["LevelID"]; }
    }
    public int TrapID
    {
        get { return (int)datas["TrapID"]; }
    }
    public int Limitation
    {
        get { return (int)datas["Limitation"]; }
    }

    public TrapLimitationInfo(int LevelID, int TrapID, int Limitation)
    {
        this.datas["LevelID"] = LevelID;
        this.datas["TrapID"] = TrapID;
        this.datas["Limitation"] = Limitation;
    }

    public string GetPrimaryKey()
    {
        return $"{LevelID}_{TrapID}";
    }
}
