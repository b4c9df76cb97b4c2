/*
 * Holds one message row as read-only properties over the inherited datas store, keyed by ID. The
 * constructor writes each argument under a key matching its property name, and each getter casts
 * that entry back to its declared type. The int, float, bool and string types must agree between
 * the constructor and the getters.
 */
using UnityEngine;
public class MessageInfo:ARecord
{
    public int ID
    {
        get
        {
            return (int)datas["ID"];
        }
    }
    public int EnemyID
    {
        get
        {
            return (int)datas["EnemyID"];
        }
    }
    public  Vector2Int HealthRange
    {
        get
        {
            // Vector2Int is a struct, so this returns a copy; editing its x or y leaves the stored
            // value unchanged.
            return (Vector2Int)datas["HealthRange"];
        }
    }
    public int SkillID
    {
        get
        {
            return (int)datas["SkillID"];
        }
    }
    public float CD
    {
        get
        {
            return (float)datas["CD"];
        }
    }
    public bool IsRepeat
    {
        get
        {
            return (bool)datas["IsRepeat"];
        }
    }
    public string DialogKey
    {
        get
        {
            return (string)datas["DialogKey"];
        }
    }
    public float Duration
    {
        get
        {
            return (float)datas["Duration"];
        }
    }
    public string Mark
    {
        get
        {
            return (string)datas["Mark"];
        }
    }
    public float Probability
    {
        get
        {
            return (float)datas["Probability"];
        }
    }
    public MessageInfo(int ID, int EnemyID, Vector2Int HealthRange, int SkillID, float CD, bool IsRepeat, string DialogKey, float Duration, string Mark, float Probability)
    {
        datas["ID"] = ID;
        datas["EnemyID"] = EnemyID;
        datas["HealthRange"] = HealthRange;
        datas["SkillID"] = SkillID;
        datas["CD"] = CD;
        datas["IsRepeat"] = IsRepeat;
        datas["DialogKey"] = DialogKey;
        datas["Duration"] = Duration;
        datas["Mark"] = Mark;
        datas["Probability"] = Probability;
    }

    public string GetPrimaryKey()
    {
        // ID 9 yields "9", the key MessageInfoTable.GetRecord(9) rebuilds.
        return ID + "";
    }
}
