/*
 * Turns a column's type string into a tree of parsers and runs that tree on a cell. GetParserRoot
 * scans the type text, creating a parser at each bracket or comma and nesting the parsers with a
 * stack. Parse gives the cell and the column's separator characters to the root at depth 0.
 */
using System;
using System.Collections.Generic;

public class CfgParamParser : TSingleton<CfgParamParser>
{
    private CfgParamParser()
    {
    }

    public object Parse(string type, string data, string separators)
    {
        return GetParserRoot(type).Parse(data, separators.ToCharArray(), 0);
    }

    private ParserBase CreateParser(string type)
    {
        // Names are matched upper-cased, so "list" and "List" both select ListParser; any other
        // name goes to BaseTypeParser.
        type = type.ToUpper();
        switch (type)
        {
            case "()": return new ValueTupleParser();
            case "LIST": return new ListParser();
            case "DICTIONARY": return new DictionaryParser();
            case "VECTOR2INT": return new Vector2IntParser();
            case "VECTOR3": return new Vector3Parser();
            default: return new BaseTypeParser(type);
        }
    }

    /// <summary>
    /// 前序构建解析树。
    /// </summary>
    public ParserBase GetParserRoot(string type)
    {
        // Trace for "Dictionary<int,List<float>>": '<' makes a DictionaryParser the root, and ','
        // adds int to it. The next '<' pushes the dictionary and makes a ListParser the root. '>'
        // adds float to the list, pops, and adds the list to the dictionary. The final '>' yields
        // no parser and leaves the dictionary as the result.
        Stack<ParserBase> parsersForReserve = new Stack<ParserBase>();
        ParserBase root = null;
        int i = 0, head = 0;
        type = type.Replace(" ", "");

        for (; i < type.Length; i++)
        {
            if (type[i] == '<' || type[i] == '>' || type[i] == '(' || type[i] == ')' || type[i] == '[' || type[i] == ',')
            {
                ParserBase curParser = null;
                // Only a name segment longer than two characters creates a parser, so the empty
                // segment between adjacent delimiters produces null, which AddChild ignores.
                if (i - head > 2)
                {
                    curParser = CreateParser(type.Substring(head, i - head));
                }
                else if (type[i] == '(')
                {
                    curParser = CreateParser("()");
                }
                head = i + 1;
                if (type[i] == ',')
                {
                    root.AddChild(curParser);
                }
                else if (type[i] == '<' || type[i] == '(')
                {
                    if (root != null) { parsersForReserve.Push(root); }
                    root = curParser;
                }
                else if (type[i] == '>' || type[i] == ')')
                {
                    root.AddChild(curParser);
                    curParser = root;
                    if (parsersForReserve.Count != 0)
                    {
                        root = parsersForReserve.Pop();
                    }
                    else
                    {
                        root = null;
                    }
                    // A '[' right after a closing bracket wraps the finished group in an
                    // ArrayParser instead of adding the group to its parent, so "List<int>[]"
                    // gives an array of lists.
                    if ((i + 1) < type.Length && type[i + 1] == '[')
                    {
                        i++;
                    }
                    else if (root != null)
                    {
                        root.AddChild(curParser);
                    }
                    else
                    {
                        root = curParser;
                    }
                }
                if (type[i] == '[')
                {
                    ArrayParser arrParser = new ArrayParser(curParser);
                    if (root != null)
                    {
                        root.AddChild(arrParser);
                    }
                    else
                    {
                        root = arrParser;
                    }

                    // Steps past the ']' and any comma after it, so the next name starts at head.
                    i++;
                    if ((i + 1) < type.Length && type[i + 1] == ',')
                    {
                        i++;
                    }
                    head = i + 1;
                }
            }
        }

        // A type with no delimiters, such as "int", never builds a parser in the loop and is
        // created whole here; an empty type string returns null.
        if (root == null && i != head)
        {
            root = CreateParser(type);
        }
        return root;
    }
}
