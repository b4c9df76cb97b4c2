/// <summary>
/// Holds one level's configuration row as read-only properties over the inherited datas store,
/// keyed by ID. The constructor writes each of its fifteen arguments under a key spelled like its
/// property, including the lowercase hasSceneResources. Each getter casts the entry under that
/// exact key back to its type, so the spellings on both sides must match. Array fields such as
/// Enemies and NewTraps are each stored under one key as passed in.
/// </summary>
public class LevelInfo:ARecord
{
    public int ID
    {
        get
        {
            return (int)datas["ID"];
        }
    }
    public int TotalRound
    {
        get
        {
            return (int)datas["TotalRound"];
        }
    }
    public int MaxHealth
    {
        get
        {
            return (int)datas["MaxHealth"];
        }
    }
    public int InitialCoin
    {
        get
        {
            return (int)datas["InitialCoin"];
        }
    }
    public int MinVirtualObstacle
    {
        get
        {
            return (int)datas["MinVirtualObstacle"];
        }
    }
    public string LevelMapPath
    {
        get
        {
            return (string)datas["LevelMapPath"];
        }
    }
    public int[] Enemies
    {
        get
        {
            // The array held in datas is returned as is, with no copy made here, so a caller that
            // needs its own array must copy it.
            return (int[])datas["Enemies"];
        }
    }
    public int[] NewTraps
    {
        get
        {
            return (int[])datas["NewTraps"];
        }
    }
    public int TrapNum
    {
        get
        {
            return (int)datas["TrapNum"];
        }
    }
    public int A
    {
        get
        {
            return (int)datas["A"];
        }
    }
    public int B
    {
        get
        {
            return (int)datas["B"];
        }
    }
    public int C
    {
        get
        {
            return (int)datas["C"];
        }
    }
    public bool hasSceneResources
    {
        get
        {
            return (bool)datas["hasSceneResources"];
        }
    }
    public string NormalWall
    {
        get
        {
            return (string)datas["NormalWall"];
        }
    }
    public int AVGDialogID
    {
        get
        {
            return (int)datas["AVGDialogID"];
        }
    }
    public LevelInfo(int ID, int TotalRound, int MaxHealth, int InitialCoin, int MinVirtualObstacle, string LevelMapPath, int[] Enemies, int[] NewTraps, int TrapNum, int A, int B, int C, bool hasSceneResources, string NormalWall, int AVGDialogID)
    {
        datas["ID"] = ID;
        datas["TotalRound"] = TotalRound;
        datas["MaxHealth"] = MaxHealth;
        datas["InitialCoin"] = InitialCoin;
        datas["MinVirtualObstacle"] = MinVirtualObstacle;
        datas["LevelMapPath"] = LevelMapPath;
        datas["Enemies"] = Enemies;
        datas["NewTraps"] = NewTraps;
        datas["TrapNum"] = TrapNum;
        datas["A"] = A;
        datas["B"] = B;
        datas["C"] = C;
        datas["hasSceneResources"] = hasSceneResources;
        datas["NormalWall"] = NormalWall;
        datas["AVGDialogID"] = AVGDialogID;
    }

    public string GetPrimaryKey()
    {
        // ID 5 yields "5", the string LevelInfoTable.GetRecord(5) builds for its lookup.
        return ID + "";
    }
}
