/*
 * Holds one enemy type's configuration as read-only properties over the inherited datas store,
 * with stats that vary by difficulty grouped into dictionaries. The constructor takes flat
 * per-difficulty arguments and folds each triple into a dictionary keyed "Easy", "Normal" and
 * "Hard". The remaining arguments go straight into datas under their own names. Callers read a
 * difficulty-specific value by indexing the dictionary, for example DamageSet["Hard"].
 */
using System.Collections.Generic;
using UnityEngine;
public class EnemyInfo:ARecord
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
    public string Note
    {
        get
        {
            return (string)datas["Note"];
        }
    }
    public string Description
    {
        get
        {
            return (string)datas["Description"];
        }
    }
    public int NextState
    {
        get
        {
            return (int)datas["NextState"];
        }
    }
    public int Type
    {
        get
        {
            return (int)datas["Type"];
        }
    }
    /// <summary>
    /// Only the keys "Easy", "Normal" and "Hard" are filled. Indexing with any other string,
    /// including a different casing, throws KeyNotFoundException, because this is a plain
    /// Dictionary with the default case-sensitive string comparer.
    /// </summary>
    public Dictionary<string,float> DamageSet
    {
        get
        {
            return (Dictionary<string,float>)datas["DamageSet"];
        }
    }
    public Dictionary<string,float> AttackIntervalSet
    {
        get
        {
            return (Dictionary<string,float>)datas["AttackIntervalSet"];
        }
    }
    public Dictionary<string,float> MoveSpeedSet
    {
        get
        {
            return (Dictionary<string,float>)datas["MoveSpeedSet"];
        }
    }
    /// <summary>
    /// Rewards are stored as int, unlike the float-valued sets, so this property type must stay
    /// Dictionary&lt;string,int&gt; to match what the constructor creates.
    /// </summary>
    public Dictionary<string,int> RewardSet
    {
        get
        {
            return (Dictionary<string,int>)datas["RewardSet"];
        }
    }
    public Dictionary<string,float> HealthSet
    {
        get
        {
            return (Dictionary<string,float>)datas["HealthSet"];
        }
    }
    public Dictionary<string,float> MassSet
    {
        get
        {
            return (Dictionary<string,float>)datas["MassSet"];
        }
    }
    public int Grid
    {
        get
        {
            return (int)datas["Grid"];
        }
    }
    public float Scale
    {
        get
        {
            return (float)datas["Scale"];
        }
    }
    public string Res
    {
        get
        {
            return (string)datas["Res"];
        }
    }
    public int[] SkillID
    {
        get
        {
            return (int[])datas["SkillID"];
        }
    }
    public string[] Icon
    {
        get
        {
            return (string[])datas["Icon"];
        }
    }
    public float Toughness
    {
        get
        {
            return (float)datas["Toughness"];
        }
    }
    public EnemyInfo(int ID, string Name, string Note, string Description, int NextState, int Type, float Damage_Easy, float Damage_Normal, float Damage_Hard, float AttackInterval_Easy, float AttackInterval_Normal, float AttackInterval_Hard, float MoveSpeed_Easy, float MoveSpeed_Normal, float MoveSpeed_Hard, int Reward_Easy, int Reward_Normal, int Reward_Hard, float Health_Easy, float Health_Normal, float Health_Hard, float Mass_Easy, float Mass_Normal, float Mass_Hard, int Grid, float Scale, string Res, int[] SkillID, string[] Icon, float Toughness)
    {
        // Each set dictionary is stored in datas before it is filled through its local reference.
        // The entries added below reach the getters only if datas holds this instance and not a
        // copy.
        var DamageSet_ =new Dictionary<string,float>();
        datas["DamageSet"]= DamageSet_;
        var AttackIntervalSet_ =new Dictionary<string,float>();
        datas["AttackIntervalSet"]= AttackIntervalSet_;
        var MoveSpeedSet_ =new Dictionary<string,float>();
        datas["MoveSpeedSet"]= MoveSpeedSet_;
        var RewardSet_ =new Dictionary<string,int>();
        datas["RewardSet"]= RewardSet_;
        var HealthSet_ =new Dictionary<string,float>();
        datas["HealthSet"]= HealthSet_;
        var MassSet_ =new Dictionary<string,float>();
        datas["MassSet"]= MassSet_;
        datas["ID"] = ID;
        datas["Name"] = Name;
        datas["Note"] = Note;
        datas["Description"] = Description;
        datas["NextState"] = NextState;
        datas["Type"] = Type;
        // Example: Damage_Easy 5, Damage_Normal 8 and Damage_Hard 12 leave DamageSet as Easy→5,
        // Normal→8, Hard→12. The same pattern repeats for every set below.
        DamageSet_["Easy"]= Damage_Easy;
        DamageSet_["Normal"]= Damage_Normal;
        DamageSet_["Hard"]= Damage_Hard;
        AttackIntervalSet_["Easy"]= AttackInterval_Easy;
        AttackIntervalSet_["Normal"]= AttackInterval_Normal;
        AttackIntervalSet_["Hard"]= AttackInterval_Hard;
        MoveSpeedSet_["Easy"]= MoveSpeed_Easy;
        MoveSpeedSet_["Normal"]= MoveSpeed_Normal;
        MoveSpeedSet_["Hard"]= MoveSpeed_Hard;
        RewardSet_["Easy"]= Reward_Easy;
        RewardSet_["Normal"]= Reward_Normal;
        RewardSet_["Hard"]= Reward_Hard;
        HealthSet_["Easy"]= Health_Easy;
        HealthSet_["Normal"]= Health_Normal;
        HealthSet_["Hard"]= Health_Hard;
        MassSet_["Easy"]= Mass_Easy;
        MassSet_["Normal"]= Mass_Normal;
        MassSet_["Hard"]= Mass_Hard;
        datas["Grid"] = Grid;
        datas["Scale"] = Scale;
        datas["Res"] = Res;
        datas["SkillID"] = SkillID;
        datas["Icon"] = Icon;
        datas["Toughness"] = Toughness;
    }
    public string GetPrimaryKey()
    {
        // ID 101 yields "101", the same string EnemyInfoTable.GetRecord(101) builds for its
        // lookup.
        return ID + "";
    }
}
