/*
 * Parses text into a Dictionary: separators[n] splits the pairs, separators[n+1] splits key from
 * value, and the two children parse the key and the value at depth n+2.
 */
using System;
using System.Collections;

public class DictionaryParser : ParserBase
{
    private Type listType = typeof(System.Collections.Generic.Dictionary<,>);

    public override object Parse(string data, char[] separators, int n)
    {
        if (string.IsNullOrWhiteSpace(data)) { return null; }

        string[] kvpRaw = data.Split(separators[n]);
        IDictionary result = null;

        foreach (var raw in kvpRaw)
        {
            var cell = raw.Split(separators[n + 1]);
            var key = Children[0].Parse(cell[0], separators, n + 2);
            var val = Children[1].Parse(cell[1], separators, n + 2);
            if (result == null)
            {
                // Key and value types come from the first pair's runtime types, and a repeated key
                // makes Add throw.
                result = (IDictionary)Activator.CreateInstance(listType.MakeGenericType(key.GetType(), val.GetType()));
            }
            result.Add(key, val);
        }
        return result;
    }
}
