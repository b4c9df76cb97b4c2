/*
 * Looks up ComboViewGlobalSetting rows by their string ID, used directly as the key, and
 * enumerates every row; a null from the indexer is returned as null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ComboViewGlobalSettingTable : ASubTable,ITable
{
    public ComboViewGlobalSetting GetRecord(string ID)
    {
        ARecord record = this[$"{ID}"];
        if (record != null)
        {
            return (ComboViewGlobalSetting)record;
        }
        return null;
    }

    private void AddRecord(ComboViewGlobalSetting record)
    {
        string key = record.GetPrimaryKey();
        this[key] = record;
    }

    public IEnumerator<ComboViewGlobalSetting> GetEnumerator()
    {
        return Records.Cast<ComboViewGlobalSetting>().GetEnumerator();
    }
}
