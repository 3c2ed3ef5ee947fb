using UnityEngine;

/// <summary>
/// Helpers of the debug windows drawn at run time with the immediate mode GUI (OnGUI).
/// </summary>
public static class RuntimeOnGUIUtils
{
    /// <summary>
    /// Screen rect whose position and size are given as fractions (0 to 1) of the screen width and height.
    /// </summary>
    public static Rect GenerateAreaRectByScreenPercentages(float x, float y, float width, float height)
    {
        return new Rect(Screen.width * x, Screen.height * y, Screen.width * width, Screen.height * height);
    }

    /// <summary>
    /// Title of a section, in its own box.
    /// </summary>
    public static void PrintTitle(string title)
    {
        GUILayout.BeginHorizontal(GUI.skin.box);
        GUILayout.Label(title);
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Label and one slider per component of value, each within the components of min and max; result gets the
    /// values the sliders are left at.
    /// </summary>
    public static void PrintVector3Slider(string label, Vector3 value, Vector3 min, Vector3 max, out Vector3 result)
    {
        GUILayout.BeginVertical(GUI.skin.box);
        GUILayout.Label(label + ": " + value);
        result = new Vector3(
            PrintSlider("X", value.x, min.x, max.x),
            PrintSlider("Y", value.y, min.y, max.y),
            PrintSlider("Z", value.z, min.z, max.z));
        GUILayout.EndVertical();
    }

    private static float PrintSlider(string name, float value, float min, float max)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(name + " " + value.ToString("0.00"));
        value = GUILayout.HorizontalSlider(value, min, max);
        GUILayout.EndHorizontal();
        return value;
    }
}
