/*
 * Leaf parser that turns one string into an int, float, double, bool or string, or otherwise into
 * a value of the enum type named by its type string.
 */
using System;
using UnityEngine;

public class BaseTypeParser : ParserBase
{
    private string type;
    public BaseTypeParser(string type)
    {
        this.type = type.ToLower();
    }

    public override object Parse(string data, char[] separators, int n)
    {
        if (type.Equals("int"))
        {
            int ret = 0;
            // When parsing fails, TryParse leaves 0 here (or false below), so bad text yields the
            // default value rather than an error.
            int.TryParse(data, out ret);
            return ret;
        }
        if (type.Equals("float"))
        {
            float ret = 0;
            float.TryParse(data, out ret);
            return ret;
        }
        if (type.Equals("double"))
        {
            double ret = 0;
            double.TryParse(data, out ret);
            return ret;
        }
        if (type.Equals("bool"))
        {
            bool ret = false;
            bool.TryParse(data, out ret);
            return ret;
        }
        if (type.Equals("string"))
        {
            return data;
        }

        // The type lookup ignores case, which matters because the constructor lowercased the name.
        Type enumType = Type.GetType(type, true, true);
        if (enumType == null) { return null; }

        // Enum names may be joined with this level's separator, or with '|' when no separator is
        // left. Each name is parsed and OR-ed into one value, and a name that fails is logged and
        // skipped.
        string[] strs = data.Split(n < separators.Length ? separators[n] : '|');
        int val = 0;
        foreach (var str in strs)
        {
            try
            {
                val |= Convert.ToInt32(Enum.Parse(enumType, str));
            }
            catch
            {
                Debug.LogErrorFormat("[BaseTypeParser]: Can not parse '{0}' to '{1}'.", str, enumType);
            }
        }
        return Enum.ToObject(enumType, val);
    }
}
