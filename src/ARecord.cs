/*
 * Holds one configuration record as a string-keyed map of values, read untyped through the indexer
 * or typed through GetData; both give an empty result for an unknown key.
 */
using System.Collections.Generic;

public abstract class ARecord
{
    protected Dictionary<string, object> datas = new Dictionary<string, object>();
    public object this[string key]
    {
        get
        {
            if (!datas.ContainsKey(key))
            {
                return null;
            }
            return datas[key];
        }
    }

    public T GetData<T>(string key)
    {
        if (!datas.ContainsKey(key))
        {
            return default;
        }
        // The cast unboxes exactly, so asking for long when an int is stored throws
        // InvalidCastException.
        return (T)datas[key];
    }
}
