using System.Collections.Generic;

public static class ListExtensions
{
    /// <summary>
    /// Adds item unless the list already holds it. True if it was added.
    /// </summary>
    public static bool AddWithCheck<T>(this List<T> list, T item)
    {
        if (list.Contains(item))
        {
            return false;
        }

        list.Add(item);
        return true;
    }

    /// <summary>
    /// Removes item if the list holds it. True if it was removed.
    /// </summary>
    public static bool RemoveWithCheck<T>(this List<T> list, T item)
    {
        return list.Remove(item);
    }
}
