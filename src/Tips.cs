/// <summary>
/// Holds one tip row of ID, Content and StartShowLevel over the inherited datas store. Each getter
/// casts the entry the constructor wrote under the same key, and ID's decimal text serves as the
/// table key.
/// </summary>
public class Tips:ARecord
{
    public int ID
    {
        get
        {
            return (int)datas["ID"];
        }
    }
    public string Content
    {
        get
        {
            return (string)datas["Content"];
        }
    }
    public int StartShowLevel
    {
        get
        {
            return (int)datas["StartShowLevel"];
        }
    }
    public Tips(int ID, string Content, int StartShowLevel)
    {
        datas["ID"] = ID;
        datas["Content"] = Content;
        datas["StartShowLevel"] = StartShowLevel;
    }

    public string GetPrimaryKey()
    {
        return ID + "";
    }
}
