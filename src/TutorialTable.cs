/*
 * Indexes Tutorial records by ID string. GetRecord returns null for unknown IDs, and the hiding
 * GetEnumerator yields rows typed as Tutorial.
 */
using System.Collections.Generic;
using System.Linq;

public class TutorialTable : ASubTable, ITable
{
    public Tutorial GetRecord(int ID)
    {
        ARecord record = this[$"{ID}"];
        return (null != record) ? (Tutorial)record : null;
    }

    private void AddRecord(Tutorial record)
    {
        var primaryKey = record.GetPrimaryKey();
        this[primaryKey] = record;
    }

    public new IEnumerator<Tutorial> GetEnumerator()
    {
        return Records.Cast<Tutorial>().GetEnumerator();
    }
}
