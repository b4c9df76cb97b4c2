using System;
using System.Collections.Generic;

/// <summary>
/// A min-queue: Peek and Dequeue give the item that compares smallest. It is a binary heap that
/// also knows where each item sits, so Contains and Remove are cheap. An item's ordering must not
/// change while it is queued: remove it, change it, then enqueue it again.
/// </summary>
public class PriorityQueue<T> where T : IComparable
{
    private List<T> heap = new List<T>();
    private Dictionary<T, int> indices = new Dictionary<T, int>();

    public int Count => heap.Count;

    public void Enqueue(T item)
    {
        heap.Add(item);
        indices[item] = heap.Count - 1;
        SiftUp(heap.Count - 1);
    }

    /// <summary>
    /// Takes out the smallest item; the queue must not be empty.
    /// </summary>
    public T Dequeue()
    {
        T top = heap[0];
        RemoveAt(0);
        return top;
    }

    /// <summary>
    /// The smallest item, left in the queue; the queue must not be empty.
    /// </summary>
    public T Peek()
    {
        return heap[0];
    }

    public bool Contains(T item)
    {
        return indices.ContainsKey(item);
    }

    /// <summary>
    /// Takes item out wherever it sits; an item not queued is ignored.
    /// </summary>
    public void Remove(T item)
    {
        if (indices.TryGetValue(item, out int index))
        {
            RemoveAt(index);
        }
    }

    private void RemoveAt(int index)
    {
        int last = heap.Count - 1;
        indices.Remove(heap[index]);
        if (index != last)
        {
            heap[index] = heap[last];
            indices[heap[index]] = index;
        }
        heap.RemoveAt(last);
        if (index < heap.Count)
        {
            // The item moved into the hole may belong above or below it.
            SiftDown(index);
            SiftUp(index);
        }
    }

    private void SiftUp(int index)
    {
        while (index > 0)
        {
            int parent = (index - 1) / 2;
            if (heap[index].CompareTo(heap[parent]) >= 0)
            {
                break;
            }
            Swap(index, parent);
            index = parent;
        }
    }

    private void SiftDown(int index)
    {
        while (true)
        {
            int smallest = index;
            int left = 2 * index + 1;
            int right = left + 1;
            if (left < heap.Count && heap[left].CompareTo(heap[smallest]) < 0)
            {
                smallest = left;
            }
            if (right < heap.Count && heap[right].CompareTo(heap[smallest]) < 0)
            {
                smallest = right;
            }
            if (smallest == index)
            {
                break;
            }
            Swap(index, smallest);
            index = smallest;
        }
    }

    private void Swap(int a, int b)
    {
        T item = heap[a];
        heap[a] = heap[b];
        heap[b] = item;
        indices[heap[a]] = a;
        indices[heap[b]] = b;
    }
}
