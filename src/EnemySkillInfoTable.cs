/*
 * Maps ID to EnemySkillInfo through the inherited string-keyed store, using ID + "" on both the
 * add and the lookup side so the keys agree. A null result from the store passes through as null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class EnemySkillInfoTable:ASubTable,ITable
{
    public EnemySkillInfo GetRecord(int ID)
    {
        var temp =this[ID+""];
        return temp==null?null:(EnemySkillInfo)temp;
    }

    private void AddRecord(EnemySkillInfo record)
    {
        var key =record.GetPrimaryKey();
        this[key] = record;
    }

    public new IEnumerator<EnemySkillInfo> GetEnumerator()
    {
        return Records.Cast<EnemySkillInfo>().GetEnumerator();
    }
}
