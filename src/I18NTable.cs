/*
 * Looks up I18N records by Code, mapping a null Code to the empty key exactly as
 * I18N.GetPrimaryKey does, so both sides build the same string.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class I18NTable:ASubTable,ITable
{
    public I18N GetRecord(string Code)
    {
        var temp =this[Code ?? ""];
        return temp==null?null:(I18N)temp;
    }

    private void AddRecord(I18N record)
    {
        var key =record.GetPrimaryKey();
        this[key] = record;
    }

    public new IEnumerator<I18N> GetEnumerator()
    {
        return Records.Cast<I18N>().GetEnumerator();
    }
}
