/*
 * Parses separated text into a typed array; the single child parses each element one separator
 * level deeper.
 */
using System;

public class ArrayParser : ParserBase
{
    public ArrayParser(ParserBase parser)
    {
        AddChild(parser);
    }

    public override object Parse(string data, char[] separators, int n)
    {
        if (string.IsNullOrWhiteSpace(data)) { return null; }

        string[] strs = data.Split(separators[n]);
        Array retArray = null;

        for (int i = 0; i < strs.Length; i++)
        {
            object obj = Children[0].Parse(strs[i], separators, n + 1);
            if (retArray == null)
            {
                // The element type comes from the first parsed element's runtime type, so "1;2"
                // under an int child gives an int[] of length 2.
                retArray = Array.CreateInstance(obj.GetType(), strs.Length);
            }
            retArray.SetValue(obj, i);
        }

        return retArray;
    }
}
