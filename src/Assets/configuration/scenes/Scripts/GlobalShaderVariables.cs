/*
 * Keeps a debug table of global shader floats: DrawVariables, called from IMGUI code, shows each
 * name with a text field and records each parsed value that differs from the shader's, and
 * UpdateValues sends those records to the shaders and clears them.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Assets.configuration.scenes.Scripts
{
    /// <summary>
    /// The global shader floats that the environment managers set (rain, snow, hail, icy, oil, covering ...):
    /// DrawVariables shows each one with an editable field, UpdateValues sends the edited values to the shaders.
    /// </summary>
    public static class GlobalShaderVariables
    {
        private static readonly string[] Names =
        {
            "GlobalSnow", "_Winter", "_WeatherParticles",
            "RainAmount", "RainAssetIntensity", "RainIntensity", "_RainIntensity", "_StaticRainIntensity", "WindshieldIntensity",
            "SnowAmount", "SnowAssetIntensity", "SnowIntensity", "_SnowIntensity", "SnowConeIntensity",
            "_HailIntensity", "HailConeIntensity",
            "IcyAmount", "IcyAssetIntensity", "_IcyLateralIntensity", "LateralIcyAssetIntensity",
            "OilAmount", "OilAssetIntensity",
            "_Covering", "_CoveringDensity", "_GlossCoveringIntensity", "_SpecularCoveringIntensity"
        };

        private static readonly Dictionary<string, float> EditedValues = new Dictionary<string, float>();

        public static void DrawVariables(Rect area)
        {
            float labelWidth = area.width / 2f;

            foreach (string name in Names)
            {
                // An edit not yet applied is shown instead of the shader's value, so the typed
                // value stays in the field across frames until UpdateValues.
                float current = EditedValues.ContainsKey(name) ? EditedValues[name] : Shader.GetGlobalFloat(name);

                GUILayout.BeginHorizontal();
                GUILayout.Label(name, GUILayout.Width(labelWidth));
                float parsed;
                string text = GUILayout.TextField(current.ToString(CultureInfo.InvariantCulture));
                // Text that does not parse under the invariant culture, such as "1,5" or an empty
                // field, records nothing, and neither does a value approximately equal to the
                // shader's.
                if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed) && !Mathf.Approximately(parsed, Shader.GetGlobalFloat(name)))
                {
                    EditedValues[name] = parsed;
                }
                GUILayout.EndHorizontal();
            }
        }

        public static void UpdateValues()
        {
            foreach (var edited in EditedValues)
            {
                Shader.SetGlobalFloat(edited.Key, edited.Value);
            }

            // Cleared after sending, so the next DrawVariables reads the shaders' values again.
            EditedValues.Clear();
        }
    }
}
