/*
 * Parses three separated floats into a Vector3: "1;2;0" with ';' at this depth gives (1,2,0).
 * Blank text gives null, any other part count gives a zero vector, and an unparsable part becomes
 * 0.
 */
using System;
using UnityEngine;

public class Vector3Parser : ParserBase
{
    public Vector3Parser()
    {
        AddChild(new BaseTypeParser("float"));
    }

    public override object Parse(string data, char[] separators, int n)
    {
        if (string.IsNullOrWhiteSpace(data)) { return null; }

        var vector = data.Split(separators[n]);
        if (vector.Length != 3) return new Vector3();
        return new Vector3((float)Children[0].Parse(vector[0], separators, n + 1), (float)Children[0].Parse(vector[1], separators, n + 1), (float)Children[0].Parse(vector[2], separators, n + 1));
    }
}
