using System.Collections.Generic;

public static class DictionaryExtensions
{
    /// <summary>
    /// A new dictionary with the entries of me, overwritten and completed by those of others, left to right.
    /// </summary>
    public static Dictionary<TKey, TValue> MergeLeft<TKey, TValue>(this Dictionary<TKey, TValue> me, params Dictionary<TKey, TValue>[] others)
    {
        var merged = new Dictionary<TKey, TValue>(me, me.Comparer);
        foreach (var other in others)
        {
            foreach (var pair in other)
            {
                merged[pair.Key] = pair.Value;
            }
        }
        return merged;
    }
}
