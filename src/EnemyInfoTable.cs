/*
 * Indexes EnemyInfo records by the decimal text of ID, the same string EnemyInfo.GetPrimaryKey
 * builds, and enumerates the inherited Records cast to EnemyInfo.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class EnemyInfoTable:ASubTable,ITable
{
    public EnemyInfo GetRecord(int ID)
    {
        var temp =this[ID+""];
        return temp==null?null:(EnemyInfo)temp;
    }

    private void AddRecord(EnemyInfo record)
    {
        var key =record.GetPrimaryKey();
        this[key] = record;
    }

    public new IEnumerator<EnemyInfo> GetEnumerator()
    {
        return Records.Cast<EnemyInfo>().GetEnumerator();
    }
}
