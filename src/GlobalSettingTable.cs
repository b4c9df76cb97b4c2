/*
 * Stores GlobalSetting records under their string ID and looks them up by the same string,
 * treating a null ID as the empty key just as GlobalSetting.GetPrimaryKey does.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class GlobalSettingTable:ASubTable,ITable
{
    public GlobalSetting GetRecord(string ID)
    {
        var temp =this[ID ?? ""];
        return temp==null?null:(GlobalSetting)temp;
    }

    private void AddRecord(GlobalSetting record)
    {
        var key =record.GetPrimaryKey();
        this[key] = record;
    }

    public new IEnumerator<GlobalSetting> GetEnumerator()
    {
        return Records.Cast<GlobalSetting>().GetEnumerator();
    }
}
