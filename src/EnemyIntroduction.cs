/*
 * Stores one enemy introduction row as read-only properties over the inherited datas store, with
 * ID's decimal text as its table key. InfoId, SpriteId and the SkillId list are strings written by
 * the constructor. Each getter casts its entry back under the same key the constructor used.
 */
using System.Collections.Generic;
public class EnemyIntroduction:ARecord
{
    public int ID
    {
        get
        {
            return (int)datas["ID"];
        }
    }
    public  string InfoId
    {
        get
        {
            return (string)datas["InfoId"];
        }
    }
    public  List<string> SkillId
    {
        get
        {
            return (List<string>)datas["SkillId"];
        }
    }
    public  string SpriteId
    {
        get
        {
            return (string)datas["SpriteId"];
        }
    }
    public EnemyIntroduction(int ID, string InfoId, List<string> SkillId, string SpriteId)
    {
        datas["ID"] = ID;
        datas["InfoId"]= InfoId;
        datas["SkillId"]= SkillId;
        datas["SpriteId"]= SpriteId;
    }

    public string GetPrimaryKey()
    {
        return ID+"";
    }
}
