using System.Globalization;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Runtime (OnGUI) float fields for the debugger windows: a label with a text field, and a label with a
    /// slider between min and max plus a text field; what is typed is parsed invariantly and kept when valid.
    /// </summary>
    public static class GUIFloatFieldHelper
    {
        private const float LabelWidth = 110f;

        public static float FloatField(GUIContent label, float value)
        {
            GUILayout.Label(label.text, GUILayout.Width(LabelWidth));
            return ParseField(value);
        }

        public static float FloatSliderField(GUIContent label, float value, float min, float max)
        {
            GUILayout.Label(label.text, GUILayout.Width(LabelWidth));
            value = GUILayout.HorizontalSlider(value, min, max);
            return Mathf.Clamp(ParseField(value), min, max);
        }

        private static float ParseField(float value)
        {
            float parsedValue;
            string text = GUILayout.TextField(value.ToString(CultureInfo.InvariantCulture), GUILayout.Width(60));
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedValue))
            {
                return parsedValue;
            }

            return value;
        }
    }
}
