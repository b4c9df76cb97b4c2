/*
 * Fetches a BossCommonConfig by level number as a string key and enumerates all rows; when the
 * indexer yields null, GetRecord returns null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BossCommonConfigTable : ASubTable,ITable
{
    public BossCommonConfig GetRecord(int Level)
    {
        ARecord record = this[$"{Level}"];
        if (record != null)
        {
            return (BossCommonConfig)record;
        }
        return null;
    }

    private void AddRecord(BossCommonConfig record)
    {
        string key = record.GetPrimaryKey();
        this[key] = record;
    }

    public IEnumerator<BossCommonConfig> GetEnumerator()
    {
        return Records.Cast<BossCommonConfig>().GetEnumerator();
    }
}
