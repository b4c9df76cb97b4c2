/*
 * Fetches a _TileInfo by integer ID as a string key, passes a null from the indexer back as null,
 * and enumerates all rows cast to _TileInfo.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class _TileInfoTable : ASubTable,ITable
{
    public _TileInfo GetRecord(int ID)
    {
        ARecord record = this[$"{ID}"];
        if (record != null)
        {
            return (_TileInfo)record;
        }
        return null;
    }

    private void AddRecord(_TileInfo record)
    {
        string key = record.GetPrimaryKey();
        this[key] = record;
    }

    public IEnumerator<_TileInfo> GetEnumerator()
    {
        return Records.Cast<_TileInfo>().GetEnumerator();
    }
}
