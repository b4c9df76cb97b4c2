/*
 * Keys Stalemate records by ID's decimal text and rebuilds that text in GetRecord, returning null
 * whenever the inherited store yields null for the key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class StalemateTable:ASubTable,ITable
{
    public Stalemate GetRecord(int ID)
    {
        var temp =this[ID+""];
        return temp==null?null:(Stalemate)temp;
    }

    private void AddRecord(Stalemate record)
    {
        var key =record.GetPrimaryKey();
        this[key] = record;
    }

    public new IEnumerator<Stalemate> GetEnumerator()
    {
        return Records.Cast<Stalemate>().GetEnumerator();
    }
}
