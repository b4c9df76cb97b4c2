/*
 * Null sprites sort first, and Unity's overloaded null check also counts destroyed sprites as
 * null. Other sprites compare by ordinal name, so distinct sprites sharing a name are equal.
 */
using System.Collections.Generic;
using UnityEngine;
public class SpriteComparer : IComparer<Sprite>
{
    public int Compare(Sprite x, Sprite y)
    {
        Sprite a = x as Sprite;
        Sprite b = y as Sprite;
        if (a == null && b == null)
        { return 0; }
        if (a == null)
        { return -1; }
        if (b == null)
        { return 1; }
        if (a.name == b.name)
        { return 0; }
        else
        { return string.CompareOrdinal(a.name, b.name); }
    }
}
