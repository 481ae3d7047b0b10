using System;
using System.Collections.Generic;

/// <summary>
/// A list of structs whose backing array is public, so entries can be read and changed in place
/// through data[i]; only the first Count entries are in use.
/// </summary>
public class GrowableStructArray<T> where T : struct
{
    public T[] data;
    public int Count;

    public GrowableStructArray(int capacity)
    {
        data = new T[Math.Max(1, capacity)];
    }

    public void Add(T item)
    {
        if (Count == data.Length)
        {
            Array.Resize(ref data, data.Length * 2);
        }

        data[Count++] = item;
    }

    public void Clear()
    {
        Array.Clear(data, 0, Count);
        Count = 0;
    }

    public bool ContainsByEqual(T item)
    {
        return IndexOf(item) >= 0;
    }

    /// <summary>
    /// Removes the first entry equal to the item, keeping the order of the others.
    /// </summary>
    public void RemoveByEqual(T item)
    {
        int index = IndexOf(item);
        if (index < 0)
        {
            return;
        }

        Count--;
        Array.Copy(data, index + 1, data, index, Count - index);
        data[Count] = default;
    }

    private int IndexOf(T item)
    {
        var comparer = EqualityComparer<T>.Default;
        for (int i = 0; i < Count; i++)
        {
            if (comparer.Equals(data[i], item))
            {
                return i;
            }
        }

        return -1;
    }
}

