public static class StringExtensions
{
    /// <summary>
    /// The file name with the extension (given without its dot) appended.
    /// </summary>
    public static string AddExtension(this string fileName, string extension)
    {
        return fileName + "." + extension;
    }

    /// <summary>
    /// Script text ready to parse: one kind of line end, tabs made spaces, outer blanks trimmed.
    /// </summary>
    public static string Clean(this string text)
    {
        return text.Replace("\r\n", "\n").Replace('\r', '\n').Replace('\t', ' ').Trim();
    }
}
