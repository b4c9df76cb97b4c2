/*
 * Finds LevelInfo records by ID's decimal text, the same key AddRecord takes from
 * LevelInfo.GetPrimaryKey, and yields the inherited Records typed as LevelInfo.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class LevelInfoTable:ASubTable,ITable
{
    public LevelInfo GetRecord(int ID)
    {
        var temp =this[ID+""];
        return temp==null?null:(LevelInfo)temp;
    }

    private void AddRecord(LevelInfo record)
    {
        var key =record.GetPrimaryKey();
        this[key] = record;
    }

    public new IEnumerator<LevelInfo> GetEnumerator()
    {
        return Records.Cast<LevelInfo>().GetEnumerator();
    }
}
