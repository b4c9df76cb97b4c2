/*
 * Indexes Tips records by ID's decimal text, built the same way in GetRecord and in
 * Tips.GetPrimaryKey, and enumerates Records cast to Tips.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class TipsTable:ASubTable,ITable
{
    public Tips GetRecord(int ID)
    {
        var temp =this[ID+""];
        return temp==null?null:(Tips)temp;
    }

    private void AddRecord(Tips record)
    {
        var key =record.GetPrimaryKey();
        this[key] = record;
    }

    public new IEnumerator<Tips> GetEnumerator()
    {
        return Records.Cast<Tips>().GetEnumerator();
    }
}
