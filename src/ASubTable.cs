/*
 * Base for a configuration table that stores records by string key; CfgManager sets TableName by
 * calling SetTableName through reflection after it creates the table.
 */
using System.Collections.Generic;

public abstract class ASubTable
{
    public string TableName { get; private set; }

    private Dictionary<string, ARecord> table = new Dictionary<string, ARecord>();

    protected ARecord this[string key]
    {
        get
        {
            if (table.ContainsKey(key))
            {
                return table[key];
            }
            return null;
        }
        set
        {
            // Assigning to a key that already exists replaces its record rather than throwing.
            table[key] = value;
        }
    }

    protected IEnumerable<ARecord> Records => table.Values;

    protected void SetTableName(string tableName)
    {
        TableName = tableName;
    }
}
