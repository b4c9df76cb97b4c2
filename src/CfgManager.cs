/*
 * Loads every configuration table listed in CfgTableRegistry when the singleton is first built,
 * and hands the tables out by type. Each listed CSV is read and its column types and separators
 * are taken from fixed header rows. Every data row becomes a record object, added to a table that
 * is created by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CfgManager : TSingleton<CfgManager>
{
    private Dictionary<string, ITable> cacheData;

    private CfgManager()
    {
        cacheData = new Dictionary<string, ITable>();
        foreach (var config in TSingletonScriptableObject<CfgTableRegistry>.Instance.subTableInfos)
        {
            string className = config.name;
            cacheData.Add(className + "Table", LoadSubTableFromFile(config.path, className, className) as ITable);
        }
    }

    public T GetTable<T>() where T : class, ITable
    {
        // The key is T's full name, so a lookup succeeds only when that name equals the registry
        // name plus "Table".
        string tableName = typeof(T).ToString();
        if (!cacheData.ContainsKey(tableName))
        {
            Debug.LogErrorFormat("[ConfigTable]: table '{0}' is not found.", tableName);
            return default;
        }
        return cacheData[tableName] as T;
    }

    private object LoadSubTableFromFile(string filePath, string className, string tableName)
    {
        // 获取配置表数据
        List<string[]> rows = CSVFileParser.Load(filePath);
        // 解析配置表首行含义
        string[] paramTypes = rows[1];
        // 解析配置表分割符
        string[] separators = rows[3];

        // The table class (name plus "Table") and the record class (the name itself) are both
        // found by name through Type.GetType, and their instances are made by reflection.
        Type subTableType = Type.GetType(className + "Table");
        object subTable = Activator.CreateInstance(subTableType);
        var AddRecord = subTableType.GetMethod("AddRecord", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        subTableType.GetMethod("SetTableName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(subTable, new object[] { tableName });

        // Rows 0 to 4 are header rows: row 1 gives each column's type string and row 3 its
        // separator characters. Data starts at row 5.
        foreach (string[] cells in rows.Skip(5))
        {
            object[] @params = new object[cells.Length];
            for (int i = 0; i < cells.Length; i++)
            {
                @params[i] = CfgParamParser.Instance.Parse(paramTypes[i], cells[i], separators[i]);
            }
            // The parsed cells are passed to the record constructor as its arguments, in column
            // order.
            object record = Activator.CreateInstance(Type.GetType(className), @params);
            AddRecord.Invoke(subTable, new object[] { record });
        }

        return subTable;
    }
}
