/*
 * Parses separated text into a List whose element type is the first element's runtime type; the
 * single child parses each element one level deeper, and blank text gives null.
 */
using System;
using System.Collections;

public class ListParser : ParserBase
{
    private Type listType = typeof(System.Collections.Generic.List<>);

    public override object Parse(string data, char[] separators, int n)
    {
        if (string.IsNullOrWhiteSpace(data)) { return null; }

        string[] strs = data.Split(separators[n]);

        IList retList = null;
        foreach (var str in strs)
        {
            object obj = Children[0].Parse(str, separators, n + 1);
            if (retList == null)
            {
                retList = (IList)Activator.CreateInstance(listType.MakeGenericType(obj.GetType()));
            }
            retList.Add(obj);
        }
        return retList;
    }
}
