/*
 * Edits the fog density of the weather preset most recently reported by the Enviro sky manager's
 * zone-weather-changed event. The window draws nothing until that event has fired once.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows {
    public class EnvironmentWindow : BaseWindow {

        EnviroWeatherPreset preset;

        protected override Vector2 WindowSize() {
            return new Vector2(250, 250);
        }

        protected override void DoStart() {
            EnviroSkyMgr.instance.OnZoneWeatherChanged += new EnviroSkyMgr.ZoneWeatherChanged(OnZoneWeatherChanged);
        }

        protected override void DoEnd() {
            // A new delegate still removes the subscription, because delegate equality compares
            // the target and the method.
            EnviroSkyMgr.instance.OnZoneWeatherChanged -= new EnviroSkyMgr.ZoneWeatherChanged(OnZoneWeatherChanged);
        }

        private void OnZoneWeatherChanged(EnviroWeatherPreset weathertype, EnviroZone zone) {
            preset = weathertype;
        }

        protected override void PrintWindow() {
            if(preset == null) {
                return;
            }

            GUILayout.BeginHorizontal();
            GUILayout.Label("Fog Density: ");
            // Writes into the preset object itself every frame. Unparsable text keeps the old
            // density.
            preset.fogDensity = float.TryParse(GUILayout.TextField(preset.fogDensity.ToString()), out var density) ? density : preset.fogDensity;
            GUILayout.EndHorizontal();
        }
    }
}
