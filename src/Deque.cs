/*
 * Double-ended stack made of two lists whose bottoms meet. The front is the top of frontList and
 * the back is the top of backList. The counts are signed: when one side is popped past its own
 * items, its count goes negative and it consumes the other list from index 0 upward. frontCount +
 * backCount is always the number of live items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 双端栈，提供四种标准push/pop/peek操作。
/// T不允许为null。
/// </summary>
public class Deque<T>
{
    /// <summary>
    /// Lists are only grown and overwritten in place; stale slots beyond the counts are never
    /// removed.
    /// </summary>
    private List<T> frontList = new List<T>();
    private List<T> backList = new List<T>();
    /// <summary>
    /// A negative count n means that side has eaten |n| items from the bottom of the other list.
    /// </summary>
    private int frontCount = 0;
    private int backCount = 0;

    /// <summary>
    /// 是否为空栈
    /// </summary>
    public bool IsEmpty { get => frontCount + backCount == 0; }


    /// <summary>
    /// 头部压栈。
    /// </summary>
    public void PushFront(T item)
    {
        Push(item, ref frontCount, frontList, backList);
    }
    /// <summary>
    /// 尾部压栈。
    /// </summary>
    public void PushBack(T item)
    {
        Push(item, ref backCount, backList, frontList);
    }
    /// <summary>
    /// 头部弹栈，返回弹出的元素，若空栈返回默认值。
    /// </summary>
    public T PopFront()
    {
        return Pop(ref frontCount, frontList, backList);
    }
    /// <summary>
    /// 尾部弹栈，返回弹出的元素，若空栈返回默认值。
    /// </summary>
    public T PopBack()
    {
        return Pop(ref backCount, backList, frontList);
    }
    /// <summary>
    /// 查看头部的元素，若空栈返回默认值。
    /// </summary>
    public T PeekFront()
    {
        return Peek(frontCount, frontList, backList);
    }
    /// <summary>
    /// 查看尾部的元素
    /// </summary>
    public T PeekBack()
    {
        return Peek(backCount, backList, frontList);
    }
    /// <summary>
    /// 清空
    /// </summary>
    public void Clear()
    {
        // Only the counts are reset; old items stay in the lists until they are overwritten.
        frontCount = backCount = 0;
    }

    /// <summary>
    /// If count stays at or below 0 after incrementing, the slot being refilled sits in the other
    /// list. For example, after PushBack a, PushBack b and PopFront, frontCount is -1; PushFront c
    /// raises it to 0 and writes backList[0] = c.
    /// </summary>
    private void Push(T item, ref int count, List<T> list, List<T> theOtherList)
    {
        ++count;
        if (count > 0)
        {
            if (count > list.Count)
                list.Add(item);
            else
                list[count - 1] = item;
        }
        else
        {
            theOtherList[Mathf.Abs(count)] = item;
        }
    }
    /// <summary>
    /// Continuing the example: after PushBack a, PushBack b, PopFront decrements frontCount to -1
    /// and returns backList[0], which is a.
    /// </summary>
    private T Pop(ref int count, List<T> list, List<T> theOtherList)
    {
        if (IsEmpty) { return default; }
        if (--count < 0)
        {
            return theOtherList[Mathf.Abs(count) - 1];
        }
        return list[count];
    }
    /// <summary>
    /// With count at or below 0, the visible item is the lowest unconsumed slot of the other list,
    /// backList[|count|], for instance backList[1] when frontCount is -1.
    /// </summary>
    private T Peek(int count, List<T> list, List<T> theOtherList)
    {
        if (IsEmpty) { return default; }
        if (count <= 0)
        {
            return theOtherList[Mathf.Abs(count)];
        }
        return list[count - 1];
    }
}
