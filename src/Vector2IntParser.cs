/*
 * Parses two separated integers into a Vector2Int: "3,4" with ',' at this depth gives (3,4). Blank
 * text gives null, and any other part count gives (0,0).
 */
using System;
using UnityEngine;

public class Vector2IntParser : ParserBase
{
    public Vector2IntParser()
    {
        AddChild(new BaseTypeParser("int"));
    }

    public override object Parse(string data, char[] separators, int n)
    {
        if (string.IsNullOrWhiteSpace(data)) { return null; }

        var vector = data.Split(separators[n]);
        if (vector.Length != 2) return new Vector2Int();
        return new Vector2Int((int)Children[0].Parse(vector[0], separators, n + 1), (int)Children[0].Parse(vector[1], separators, n + 1));
    }
}
