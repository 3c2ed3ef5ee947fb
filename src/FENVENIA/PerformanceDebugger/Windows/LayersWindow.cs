/*
 * A side panel that edits the layer settings of one camera: it toggles layers in the camera's
 * culling mask and edits its per-layer cull distances. SetCamera must supply a camera before Show
 * is called, because Show and the drawing methods read layerCamera without a null check.
 * Cull-distance edits go into a copied buffer and reach the camera only when the set button is
 * pressed, while layer toggles change the culling mask at once.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class LayersWindow : MonoBehaviour
    {
        private Rect windowPosition;

        private Camera             layerCamera;
        private Vector2            scrollPosition;
        private float[]            distances;
        private bool               showLayerDistances;
        private bool               showLayer;
        private float              xSize = 200;

        public void SetCamera(Camera camera)
        {
            if (camera == null)
            {
                DestroyCamera();
                return;
            }

            layerCamera = camera;
            // The distances are copied into a separate array, so typing does not change the camera
            // until the values are applied.
            distances = new float[layerCamera.layerCullDistances.Length];
            for (int i = 0; i < layerCamera.layerCullDistances.Length; i++)
            {
                distances[i] = layerCamera.layerCullDistances[i];
            }
        }

        public void Show(Rect parentRect, int windowIndex)
        {
            // The panel sits flush against the right edge of the parent, with the same top and
            // height; a parent at (10, 20) sized 300x400 puts it at (310, 20) sized 200x400. The
            // rect is recomputed from the parent on every call, so the panel follows its parent.
            windowPosition = new Rect(parentRect.x + parentRect.width, parentRect.y, xSize, parentRect.height);
            windowPosition = GUI.Window(windowIndex, windowPosition, PrintLayerWindow, "Layers " + layerCamera.name);
        }

        void PrintLayerWindow(int id)
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            PrintLayers();
            PrintLayerCullDistances();
            GUILayout.EndScrollView();
        }

        private void PrintLayerCullDistances()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(showLayerDistances ? "▼" : "▶", GUILayout.Width(BaseWindow.FoldoutSize)))
                showLayerDistances = !showLayerDistances;

            GUILayout.Label("Layer Cull Distances");
            GUILayout.EndHorizontal();

            if (!showLayerDistances)
                return;

            for (int i = 0; i < distances.Length; i++)
            {
                // Unnamed layers return an empty name and are skipped.
                if (string.IsNullOrEmpty(LayerMask.LayerToName(i))) continue;

                GUILayout.BeginHorizontal();
                // The label shows the camera's live distance next to the editable buffered value.
                GUILayout.Label(string.Format("({0}): {1}", LayerMask.LayerToName(i), layerCamera.layerCullDistances[i]));
                float parsedDistance;
                if (System.Single.TryParse(GUILayout.TextArea(distances[i].ToString()), out parsedDistance))
                    distances[i] = parsedDistance;
                GUILayout.EndHorizontal();
            }

            if (GUILayout.Button("Set Cull Distances"))
                layerCamera.layerCullDistances = distances;
        }

        private void PrintLayers()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(showLayer ? "▼" : "▶", GUILayout.Width(BaseWindow.FoldoutSize)))
                showLayer = !showLayer;

            GUILayout.Label("Layers");
            GUILayout.EndHorizontal();

            if (!showLayer)
                return;

            for (int i = 0; i < layerCamera.layerCullDistances.Length; i++)
            {
                if (string.IsNullOrEmpty(LayerMask.LayerToName(i))) continue;

                GUILayout.BeginHorizontal();
                Color c = GUI.backgroundColor;
                // The background colour is saved and restored around each button so the green or
                // red state colour does not spread to other controls.
                GUI.backgroundColor = CameraRendersLayer(i) ? Color.green : Color.red;
                if (GUILayout.Button(LayerMask.LayerToName(i)))
                    SwapCameraLayer(i);

                GUI.backgroundColor = c;
                GUILayout.EndHorizontal();
            }
        }

        private bool CameraRendersLayer(int layer)
        {
            // Tests the layer's bit in the mask; for layer 8 it checks 1 << 8 = 256.
            return (layerCamera.cullingMask & (1 << layer)) > 0;
        }

        private void SwapCameraLayer(int layer)
        {
            if (CameraRendersLayer(layer))
                SwitchOffLayer(layer);
            else SwitchOnLayer(layer);
        }

        private void SwitchOnLayer(int layer)
        {
            layerCamera.cullingMask |= 1 << layer;
        }

        private void SwitchOffLayer(int layer)
        {
            // Clearing uses AND with the inverted bit, so a mask of 0b1001 with layer 3 switched
            // off becomes 0b0001; SwitchOnLayer's OR sets the bit instead.
            layerCamera.cullingMask &= ~(1 << layer);
        }

        void OnDestroy()
        {
            DestroyCamera();
        }

        void DestroyCamera()
        {
            // Clears both the camera and the buffer; SetCamera must be called again before Show.
            distances = null;
            layerCamera = null;
        }
    }
}
