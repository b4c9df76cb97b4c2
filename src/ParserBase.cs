/*
 * Base node of the parser tree. Each node parses text at separator depth n and hands parts to its
 * ordered children, and a null child is dropped when added.
 */
using System.Collections.Generic;

public abstract class ParserBase
{
    public abstract object Parse(string data, char[] separators, int n);

    private List<ParserBase> children = new List<ParserBase>();
    public List<ParserBase> Children => children;

    public void AddChild(ParserBase parser)
    {
        if (parser != null)
        {
            children.Add(parser);
        }
    }

    public override string ToString()
    {
        return GetType().ToString();
    }
}
