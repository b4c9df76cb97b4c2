/*
 * Finds a ChemicalSystemConfig by integer ID turned into its string key, returning null when the
 * indexer yields null, and enumerates all rows cast to that type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChemicalSystemConfigTable : ASubTable,ITable
{
    public ChemicalSystemConfig GetRecord(int ID)
    {
        ARecord record = this[$"{ID}"];
        if (record != null)
        {
            return (ChemicalSystemConfig)record;
        }
        return null;
    }

    private void AddRecord(ChemicalSystemConfig record)
    {
        string key = record.GetPrimaryKey();
        this[key] = record;
    }

    public IEnumerator<ChemicalSystemConfig> GetEnumerator()
    {
        return Records.Cast<ChemicalSystemConfig>().GetEnumerator();
    }
}
