/*
 * Holds TrapLimitationInfo rows under composite "LevelID_TrapID" keys. A lookup must pass both
 * IDs, since no index by level or trap alone exists here.
 */
using System.Collections.Generic;
using System.Linq;

public class TrapLimitationInfoTable : ASubTable, ITable
{
    public TrapLimitationInfo GetRecord(int LevelID, int TrapID)
    {
        // For example, GetRecord(3, 12) looks up "3_12"; a missing pair returns null.
        ARecord record = this[$"{LevelID}_{TrapID}"];
        return (null != record) ? (TrapLimitationInfo)record : null;
    }

    private void AddRecord(TrapLimitationInfo record)
    {
        var primaryKey = record.GetPrimaryKey();
        this[primaryKey] = record;
    }

    public new IEnumerator<TrapLimitationInfo> GetEnumerator()
    {
        return Records.Cast<TrapLimitationInfo>().GetEnumerator();
    }
}
