using UnityEngine;

/// <summary>
/// Folders of the simulator's data.
/// </summary>
public static class FileNamesPaths
{
    public static string GetApplicationDataPath()
    {
        return Application.dataPath;
    }

    /// <summary>
    /// Folder of the mocked web-service responses (configuration/fakes).
    /// </summary>
    public static string GetFakesPath()
    {
        return Application.dataPath + "/configuration/fakes";
    }
}
