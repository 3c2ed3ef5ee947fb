using System.IO;
using UnityEngine;

/// <summary>
/// Files and folders of the installed application.
/// </summary>
public static class FileNames
{
    /// <summary>
    /// Folder of the application (the parent of its data folder), ending with a separator.
    /// </summary>
    public static string GetApplicationPath()
    {
        return Path.GetFullPath(Path.Combine(Application.dataPath, "..")).TrimEnd('/', '\\') + "/";
    }
}
