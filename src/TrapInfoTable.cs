/*
 * Indexes TrapInfo records by their ID string. GetRecord casts the matching row back, and the
 * hiding GetEnumerator yields the rows typed as TrapInfo; Cast throws if any row has another type.
 */
using System.Collections.Generic;
using System.Linq;

public class TrapInfoTable : ASubTable, ITable
{
    public TrapInfo GetRecord(int ID)
    {
        ARecord record = this[$"{ID}"];
        return (null != record) ? (TrapInfo)record : null;
    }

    private void AddRecord(TrapInfo record)
    {
        var primaryKey = record.GetPrimaryKey();
        this[primaryKey] = record;
    }

    public new IEnumerator<TrapInfo> GetEnumerator()
    {
        return Records.Cast<TrapInfo>().GetEnumerator();
    }
}
