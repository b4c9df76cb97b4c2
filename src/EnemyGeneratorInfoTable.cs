/*
 * Keeps EnemyGeneratorInfo records under their composite key, and GetRecord rebuilds the same
 * ID_Round_Mode string, so a lookup needs all three parts. The format must change in step with
 * EnemyGeneratorInfo.GetPrimaryKey.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class EnemyGeneratorInfoTable:ASubTable,ITable
{
    public EnemyGeneratorInfo GetRecord(int ID, int Round, LevelMode Mode)
    {
        var temp =this[ID+"_"+Round+"_"+Mode];
        return temp==null?null:(EnemyGeneratorInfo)temp;
    }

    private void AddRecord(EnemyGeneratorInfo record)
    {
        var key =record.GetPrimaryKey();
        this[key] = record;
    }

    public new IEnumerator<EnemyGeneratorInfo> GetEnumerator()
    {
        return Records.Cast<EnemyGeneratorInfo>().GetEnumerator();
    }
}
