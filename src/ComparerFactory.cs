/*
 * Maps a type to an IComparer: shared instances for arrays, Sprite, int, float, string, bool,
 * Vector3 and Vector2Int, and a new EnumComparer or DefaultComparer otherwise. Callers get a typed
 * comparer without knowing which implementation serves their type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 生成适用于不同类型的比较器
/// </summary>
public static class ComparerFactory
{
    private static IComparer<Array> ArrayComparer = new ArrayComparer();
    private static IComparer<Sprite> SpriteComparer = new SpriteComparer();
    private static IComparer<int> IntComparer = new IntComparer();
    private static IComparer<float> FloatComparer = new FloatComparer();
    private static IComparer<string> StringComparer = new StringComparer();
    private static IComparer<bool> BoolComparer = new BoolComparer();
    private static IComparer<Vector3> Vector3Comparer = new Vector3Comparer();
    private static IComparer<Vector2Int> Vector2IntComparer = new Vector2IntComparer();


    public static IComparer<T> GetComparer<T>()
    {
        return GetComparer<T>(typeof(T));
    }

    /// <summary>
    /// The as casts yield null when T doesn't fit the comparer found for type. For example,
    /// GetComparer&lt;object&gt;(typeof(int)) returns null, because IComparer&lt;int&gt; is not an
    /// IComparer&lt;object&gt;.
    /// </summary>
    public static IComparer<T> GetComparer<T>(Type type)
    {
        // IsSubclassOf is true for any concrete array type such as int[], but not for
        // typeof(Array) itself, so GetComparer<Array>() falls through to DefaultComparer.
        if (type.IsSubclassOf(typeof(Array)))
        { return ArrayComparer as IComparer<T>; }
        if (type.Equals(typeof(Sprite)))
        { return SpriteComparer as IComparer<T>; }
        if (type.Equals(typeof(int)))
        { return IntComparer as IComparer<T>; }
        if (type.Equals(typeof(float)))
        { return FloatComparer as IComparer<T>; }
        if (type.Equals(typeof(string)))
        { return StringComparer as IComparer<T>; }
        if (type.Equals(typeof(bool)))
        { return BoolComparer as IComparer<T>; }
        if (type.Equals(typeof(Vector3)))
        { return Vector3Comparer as IComparer<T>; }
        if (type.Equals(typeof(Vector2Int)))
        { return Vector2IntComparer as IComparer<T>; }
        if (type.IsEnum)
        { return new EnumComparer<T>(); }
        return new DefaultComparer<T>();
    }

}
