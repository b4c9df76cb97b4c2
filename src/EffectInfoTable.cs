/*
 * Stores EffectInfo records under their ID text and finds them by rebuilding that text, so
 * GetRecord(7) reads key "7"; a null from the store comes back as null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class EffectInfoTable:ASubTable,ITable
{
    public EffectInfo GetRecord(int ID)
    {
        var temp =this[ID+""];
        return temp==null?null:(EffectInfo)temp;
    }

    private void AddRecord(EffectInfo record)
    {
        var key =record.GetPrimaryKey();
        this[key] = record;
    }

    public new IEnumerator<EffectInfo> GetEnumerator()
    {
        return Records.Cast<EffectInfo>().GetEnumerator();
    }
}
