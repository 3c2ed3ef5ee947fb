using System.Collections.Generic;

/// <summary>
/// Orders items as they stand in a reference list; items that are not in it go last.
/// </summary>
public class ComparerBySortedArray<T> : IComparer<T>
{
    private readonly IList<T> sortedArray;

    public ComparerBySortedArray(IList<T> sortedArray)
    {
        this.sortedArray = sortedArray;
    }

    public int Compare(T x, T y)
    {
        return IndexOf(x).CompareTo(IndexOf(y));
    }

    private int IndexOf(T item)
    {
        int index = sortedArray.IndexOf(item);
        return index < 0 ? int.MaxValue : index;
    }
}
