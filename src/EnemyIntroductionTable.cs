/*
 * Stores EnemyIntroduction records under ID's decimal text and looks them up by building the same
 * string. Enumeration casts each inherited record to EnemyIntroduction and throws
 * InvalidCastException on any other type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class EnemyIntroductionTable:ASubTable,ITable
{
    public EnemyIntroduction GetRecord(int ID)
    {
        var temp =this[ID+""];
        return temp==null?null:(EnemyIntroduction)temp;
    }

    private void AddRecord(EnemyIntroduction record)
    {
        var key =record.GetPrimaryKey();
        this[key] = record;
    }

    public new IEnumerator<EnemyIntroduction> GetEnumerator()
    {
        return Records.Cast<EnemyIntroduction>().GetEnumerator();
    }
}
