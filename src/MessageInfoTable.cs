/*
 * Stores MessageInfo records under ID's decimal text. GetRecord builds the same string, so
 * GetRecord(12) reads key "12", and enumeration casts each stored record to MessageInfo.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class MessageInfoTable:ASubTable,ITable
{
    public MessageInfo GetRecord(int ID)
    {
        var temp =this[ID+""];
        return temp==null?null:(MessageInfo)temp;
    }

    private void AddRecord(MessageInfo record)
    {
        var key =record.GetPrimaryKey();
        this[key] = record;
    }

    public new IEnumerator<MessageInfo> GetEnumerator()
    {
        return Records.Cast<MessageInfo>().GetEnumerator();
    }
}
