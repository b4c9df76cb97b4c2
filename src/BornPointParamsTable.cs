/*
 * Looks up BornPointParams by ID turned into a string key and enumerates every row cast to
 * BornPointParams; the private AddRecord stores each row under its GetPrimaryKey value.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BornPointParamsTable : ASubTable,ITable
{
    public BornPointParams GetRecord(int ID)
    {
        ARecord record = this[$"{ID}"];
        if (record != null)
        {
            return (BornPointParams)record;
        }
        return null;
    }

    private void AddRecord(BornPointParams record)
    {
        string key = record.GetPrimaryKey();
        this[key] = record;
    }

    public IEnumerator<BornPointParams> GetEnumerator()
    {
        return Records.Cast<BornPointParams>().GetEnumerator();
    }
}
