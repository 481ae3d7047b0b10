using System;
using System.Collections.Generic;

/// <summary>
/// Helpers for lists kept in order.
/// </summary>
public static class ListExtensions
{
    /// <summary>
    /// Puts the item into a list sorted from largest to smallest so that it stays sorted, walking
    /// from the front; an item already in the list is moved to its new place. Returns the index it
    /// went to, or -1 for a null item, which cannot be compared.
    /// </summary>
    public static int LinearAddSortDescending<T>(this List<T> list, T item) where T : IComparable<T>
    {
        if (item == null)
        {
            return -1;
        }

        list.Remove(item);

        int index = 0;
        while (index < list.Count && item.CompareTo(list[index]) < 0)
        {
            index++;
        }

        list.Insert(index, item);
        return index;
    }
}
