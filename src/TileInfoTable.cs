/*
 * Looks up TileInfo records by Name, turning a null Name into the empty key exactly as
 * TileInfo.GetPrimaryKey does, and enumerates Records cast to TileInfo.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class TileInfoTable:ASubTable,ITable
{
    public TileInfo GetRecord(string Name)
    {
        var temp =this[Name ?? ""];
        return temp==null?null:(TileInfo)temp;
    }

    private void AddRecord(TileInfo record)
    {
        var key =record.GetPrimaryKey();
        this[key] = record;
    }

    public new IEnumerator<TileInfo> GetEnumerator()
    {
        return Records.Cast<TileInfo>().GetEnumerator();
    }
}
