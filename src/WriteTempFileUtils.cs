using System.Collections.Generic;
using System.IO;

/// <summary>
/// Writes the text files of the tools (e.g. the rearview and camera adjustments) under the Temp folder.
/// </summary>
public static class WriteTempFileUtils
{
    /// <summary>
    /// Writes the rows as the lines of the file, creating its folder when missing and replacing the file.
    /// </summary>
    public static void WriteFile(string path, List<string> rows)
    {
        string folder = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        File.WriteAllLines(path, rows);
    }
}
