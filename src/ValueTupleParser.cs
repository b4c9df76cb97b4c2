/*
 * Builds a ValueTuple from separated text; the i-th child parses the i-th part one level deeper.
 */
using System;
using System.Collections.Generic;

public class ValueTupleParser : ParserBase
{
    public override object Parse(string data, char[] separators, int n)
    {
        if (string.IsNullOrWhiteSpace(data)) { return null; }

        string[] strs = data.Split(separators[n]);
        List<object> datas = new List<object>();
        List<Type> type = new List<Type>();

        for (int i = 0; i < strs.Length; i++)
        {
            object obj = Children[i].Parse(strs[i], separators, n + 1);
            type.Add(obj.GetType());
            datas.Add(obj);
        }

        // The tuple's generic arguments are the parts' runtime types, so "3|abc" with int and
        // string children gives (3, "abc") as a ValueTuple<int,string>. One to four parts are
        // supported, and any other count returns null.
        switch (datas.Count)
        {
            case 1: return Activator.CreateInstance(typeof(ValueTuple<>).MakeGenericType(type.ToArray()), datas.ToArray());
            case 2: return Activator.CreateInstance(typeof(ValueTuple<,>).MakeGenericType(type.ToArray()), datas.ToArray());
            case 3: return Activator.CreateInstance(typeof(ValueTuple<,,>).MakeGenericType(type.ToArray()), datas.ToArray());
            case 4: return Activator.CreateInstance(typeof(ValueTuple<,,,>).MakeGenericType(type.ToArray()), datas.ToArray());
            default: return null;
        }
    }
}
