/*
 * Debug window for scene lights. It caches every active Light, two subsets of them (lights under a
 * parent whose name contains "Light_Traffic" and lights tagged "ArtificialLight"), and all
 * LensFlare components, and offers bulk enable and disable buttons for each group. An optional
 * list gives per-light controls for enabled state, intensity, range and spot angle. A light's
 * Layers button makes it the selected light and hands it to a LightLayersWindow component, which
 * draws a side window on each OnGUI pass for toggling culling-mask bits. ReloadLights takes all
 * the lists as snapshots, so lights created later appear only after Reload Lights is pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class LightsWindow : BaseWindow
    {
        private List<Light> lights = new List<Light>();
        Vector2 scroll = Vector2.zero;
        
        List<Light> _trafficVehicleLights;
        List<Light> _artificialLights;
        private List<LensFlare> _lensFlares;

        /// <summary>
        /// The light whose layers side window is open, or null when none is.
        /// </summary>
        private Light layersInUse;
        /// <summary>
        /// Added to the same GameObject in DoStart and reused for whichever light is selected.
        /// </summary>
        private LightLayersWindow layersWindow;

        bool _printLights = false;
        
        protected override Vector2 WindowSize()
        {
            return new Vector2(400, 500);
        }
        
        protected override void DoStart()
        {
            // Must exist before any Layers button is pressed, since SwapCamera and
            // CloseLayersWindow call into it.
            layersWindow = gameObject.AddComponent<LightLayersWindow>();
            ReloadLights();
        }

        private void ReloadLights()
        {
            lights = FindObjectsOfType<Light>().ToList();
            
            // Both subsets are filtered from the same snapshot, so every light in a subset is also
            // in lights.
            _trafficVehicleLights = lights.FindAll(light =>
                light.gameObject.transform.parent != null &&
                light.gameObject.transform.parent.name.Contains("Light_Traffic"));
            
            _artificialLights = lights.FindAll(light => light.gameObject.tag == "ArtificialLight");
            
            _lensFlares = FindObjectsOfType<LensFlare>().ToList();
        }

        protected override void DoOnGUI()
        {
            // Show reads the selected light's name, so the side window is drawn only while a light
            // is selected.
            if(layersInUse == null) return;

            if (layersInUse)
            {
                layersWindow.Show(windowPosition, windowIndex + 101);
            }
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            // Counts the cached lights whose enabled flag is set, evaluated again on each GUI
            // pass.
            GUILayout.Label($"Current Enabled Lights: {lights.Count(l => l.enabled)}");
            
            _printLights = GUILayout.Toggle(_printLights, "Print Lights");
            GUILayout.EndHorizontal();

            if (_printLights)
            {
                PrintLights();
            }

            GUILayout.BeginHorizontal();
            {
                if(GUILayout.Button("Reload Lights"))
                    ReloadLights();
                
                // Layer 0 is Unity's Default layer; only the cached lights have it removed from
                // their culling masks.
                if(GUILayout.Button("Disable Layer Default in All Lights"))
                    DisableLayerInAllLights(0);
            }
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            {
                // The bulk buttons act on the cached lists, so lights created after the last
                // reload are not changed.
                if(GUILayout.Button("Disable All Lights"))
                    lights.ForEach(l => l.enabled = false);

                if(GUILayout.Button("Enable All Lights"))
                    lights.ForEach(l => l.enabled = true);
            }
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            {
                if(GUILayout.Button("Disable Traffic Vehicle Lights"))
                    _trafficVehicleLights.ForEach(l => l.enabled = false);
                
                if(GUILayout.Button("Enable Traffic Vehicle Lights"))
                    _trafficVehicleLights.ForEach(l => l.enabled = true);
            }
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            {
                if(GUILayout.Button("Disable Artificial Lights"))
                    _artificialLights.ForEach(l => l.enabled = false);
                
                if(GUILayout.Button("Enable Artificial Lights"))
                    _artificialLights.ForEach(l => l.enabled = true);
            }
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            {
                if(GUILayout.Button("Disable All Flares"))
                    _lensFlares.ForEach(l => l.enabled = false);

                if(GUILayout.Button("Enable All Flares"))
                    _lensFlares.ForEach(l => l.enabled = true);
            }
            GUILayout.EndHorizontal();
        }
        
        private void PrintLights()
        {
            scroll = GUILayout.BeginScrollView(scroll);
            for(int i = 0; i < lights.Count; i++)
            {
                PrintLight(i);
            }
            GUILayout.EndScrollView();
        }

        private void PrintLight(int index)
        {
            var light = lights[index];
            
            GUILayout.BeginVertical(GUI.skin.box);
            GUILayout.BeginHorizontal();
            {
                GUILayout.Label(light.name);
                if (GUILayout.Button($"Layers {(IsThisCameraLayersOpen(index) ? "<<" : ">>")}"))
                {
                    SwapCamera(index);
                }
            }
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            {
                light.enabled = GUILayout.Toggle(light.enabled, "Enabled?");
                // Any bake type other than Realtime, including Mixed, is shown as "Baked".
                GUILayout.Label(light.bakingOutput.lightmapBakeType == LightmapBakeType.Realtime ? "Realtime" : "Baked");
            }
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            {
                GUILayout.Label("Intensity: ");
                // Text that does not parse keeps the current value, so an empty or half-typed
                // field leaves the light unchanged; range and spot angle below work the same way.
                light.intensity = float.TryParse(GUILayout.TextField(light.intensity.ToString()), out var intensity) ? intensity : light.intensity;
            }
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            {
                GUILayout.Label("Range: ");
                light.range= float.TryParse(GUILayout.TextField(light.range.ToString()), out var range) ? range : light.range;
            }
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            {
                GUILayout.Label("Spot Angle: ");
                light.spotAngle = float.TryParse(GUILayout.TextField(light.spotAngle.ToString()), out var spotAngle) ? spotAngle : light.spotAngle;
            }
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
        }
        
        private void DisableLayerInAllLights(int layer)
        {
            foreach (var light in lights)
            {
                // Clears one bit of the mask: for layer 0, a mask of 5 (binary 101) becomes 4
                // (binary 100), and a light without that bit keeps its mask.
                light.cullingMask &= ~(1 << layer);
            }
        }
        
        private void SwapCamera(int index)
        {
            // The button toggles: pressing it on the selected light closes the side window, and
            // pressing it on another light moves the selection there.
            if (IsThisCameraLayersOpen(index))
            {
                CloseLayersWindow();
                return;
            }

            layersInUse = lights[index];
            layersWindow.SetLight(layersInUse);
        }

        void CloseLayersWindow()
        {
            layersInUse = null;
            layersWindow.SetLight(null);
        }

        /// <summary>
        /// Compares the light at the index with the selected light; it is false for every row when
        /// nothing is selected.
        /// </summary>
        private bool IsThisCameraLayersOpen(int index) => lights[index] == layersInUse;
    }

    /// <summary>
    /// Side window that lists each named layer of one light as a button, green when the light's
    /// culling mask includes that layer and red otherwise; clicking a button flips that bit.
    /// SetLight must receive a non-null light before Show is called, because the window title and
    /// the layer checks both read layerLight.
    /// </summary>
    public class LightLayersWindow : MonoBehaviour
    {
        Rect windowPosition;
        float xSize = 200;
        Light layerLight;
        Vector2 scrollPosition;
        bool showLayer;
        
        /// <summary>
        /// A null light clears the stored reference; any other light replaces the current one.
        /// </summary>
        public void SetLight(Light light)
        {
            if (light == null)
            {
                DestroyCamera();
                return;
            }

            layerLight = light;
        }

        public void Show(Rect parentRect, int windowIndex)
        {
            // Sits at the parent window's right edge, with a fixed width of xSize and the parent's
            // height.
            windowPosition = new Rect(parentRect.x + parentRect.width, parentRect.y, xSize, parentRect.height);
            windowPosition = GUI.Window(windowIndex, windowPosition, PrintLayerWindow, "Layers " + layerLight.name);
        }

        void PrintLayerWindow(int id)
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            PrintLayers();
            GUILayout.EndScrollView();
        }
        
        void PrintLayers()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(showLayer ? "▼" : "▶", GUILayout.Width(BaseWindow.FoldoutSize)))
            {
                showLayer = !showLayer;
            }
            GUILayout.Label("Layers");
            GUILayout.EndHorizontal();
            
            if(!showLayer) return;
            
            // A layer mask has 32 bits, one per layer; layers without a name are skipped.
            for (int i = 0; i < 32; i++)
            {
                if (!string.IsNullOrEmpty(LayerMask.LayerToName(i)))
                {
                    GUILayout.BeginHorizontal();
                    // The background colour is saved and restored so that the tint applies only to
                    // this button.
                    var defColor = GUI.backgroundColor;
                    GUI.backgroundColor = RendersLayer(i) ? Color.green : Color.red;
                    if (GUILayout.Button(LayerMask.LayerToName(i)))
                    {
                        SwapLayer(i);
                    }
                    GUI.backgroundColor = defColor;
                    GUILayout.EndHorizontal();
                }
            }
        }

        bool RendersLayer(int layer)
        {
            // The shift binds tighter than &, so this tests one bit: a mask of 5 and layer 2 give
            // 5 & 4 = 4, which counts as rendered.
            return (layerLight.cullingMask & 1 << layer) > 0;
        }
        
        void SwapLayer(int layer)
        {
            if (RendersLayer(layer))
            {
                SwitchOffLayer(layer);
                return;
            }
            SwitchOnLayer(layer);
        }

        void SwitchOnLayer(int layer)
        {
            // Sets the layer's bit; for example, a mask of 4 with layer 0 becomes 5.
            layerLight.cullingMask |= (1 << layer);
        }

        void SwitchOffLayer(int layer)
        {
            layerLight.cullingMask &= ~(1 << layer); 
        }
        
        /// <summary>
        /// Drops the light reference when the component is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            DestroyCamera();
        }

        private void DestroyCamera()
        {
            layerLight = null;
        }
    }
}
