using System;

public static class StringUtils
{
    /// <summary>
    /// "A.B.ClassName" gives "ClassName".
    /// </summary>
    public static string RemoveNamespaceFromClassName(string fullClassName)
    {
        return fullClassName.Substring(fullClassName.LastIndexOf('.') + 1);
    }

    /// <summary>
    /// The enum value named by value (case-insensitive), or defaultValue if none is.
    /// </summary>
    public static T ToEnum<T>(string value, T defaultValue) where T : struct
    {
        T result;
        return Enum.TryParse(value, true, out result) ? result : defaultValue;
    }
}
