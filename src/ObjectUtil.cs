/// <summary>
/// Null checks that also see destroyed Unity objects (their == operator says null while the
/// reference is still set), whatever the static type the caller holds them by.
/// </summary>
public static class ObjectUtil
{
    public static bool IsNull(this object obj)
    {
        return obj == null || obj is UnityEngine.Object && obj.Equals(null);
    }

    public static bool IsNotNull(this object obj)
    {
        return !IsNull(obj);
    }
}
