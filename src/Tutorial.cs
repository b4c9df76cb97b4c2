/*
 * Tutorial dialogue record storing ID, NPC type and line in ARecord's datas dictionary, with
 * getters casting each value back.
 */
using UnityEngine;

public class Tutorial : ARecord
{
    public int ID
    {
        get { return (int)datas["ID"]; }
    }
    public string NPCType
    {
        get { return (string)datas["NPCType"]; }
    }
    public string Dialogue
    {
        get { return (string)datas["Dialogue"]; }
    }

    public Tutorial(int ID, string NPCType, string Dialogue)
    {
        this.datas["ID"] = ID;
        this.datas["NPCType"] = NPCType;
        this.datas["Dialogue"] = Dialogue;
    }

    public string GetPrimaryKey()
    {
        // The ID string here must match the key TutorialTable.GetRecord builds.
        return $"{ID}";
    }
}
