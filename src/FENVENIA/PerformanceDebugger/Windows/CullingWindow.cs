/*
 * Draws a culling debug window. It edits a CullingManager's debug flag, the reflection-probe
 * refresh delay and the per-LOD culling distances, and it counts culling behaviours by type.
 * DoStart looks up the manager and every CullingCamera once. The distance editor reads and writes
 * only the first camera's cullingDistanceScriptable, and Restart Distances copies that array into
 * every camera before asking the manager to restart them. The counts come from a dictionary that
 * RefreshBehaviours rebuilds at start and whenever Refresh is pressed.
 */
using Core.CullingSystem;
using Core.CullingSystem.Behaviours;
using System.Collections.Generic;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows {
    public class CullingWindow : BaseWindow {

        CullingManager cullingManager;
        CullingCamera[] cullingCameras;

        Vector2 size = new Vector2(400, 700);
        Vector2 scroll = Vector2.zero;
        Vector2 scroll2 = Vector2.zero;

        /// <summary>
        /// Keyed by the full runtime type name, so each subclass is counted under its own name
        /// rather than its base type.
        /// </summary>
        Dictionary<string, List<BaseCullingBehaviour>> cullingBehaviours = new Dictionary<string, List<BaseCullingBehaviour>>();

        /// <summary>
        /// Held in the text field until Apply pushes it to the probes.
        /// </summary>
        float delayTime = 0.5f;

        protected override Vector2 WindowSize() {
            return size;
        }

        protected override void DoStart() {
            cullingManager = FindObjectOfType<CullingManager>();
            cullingCameras = FindObjectsOfType<CullingCamera>();

            RefreshBehaviours();
        }

        void RefreshBehaviours() {
            cullingBehaviours.Clear();
            var allBehaviours = FindObjectsOfType<BaseCullingBehaviour>();
            foreach (var b in allBehaviours) {
                // Creates the list the first time a type is seen. For example, three objects of
                // one type and one of another give two keys with counts 3 and 1.
                if (!cullingBehaviours.ContainsKey(b.GetType().ToString())) {
                    cullingBehaviours[b.GetType().ToString()] = new List<BaseCullingBehaviour>();
                }
                cullingBehaviours[b.GetType().ToString()].Add(b);
            }
        }

        protected override void PrintWindow() {
            GUILayout.BeginHorizontal();
            // Everything below needs the manager, so the window shows only the message when none
            // was found. The horizontal group is closed before returning.
            if(cullingManager == null) {
                GUILayout.Label("Culling Manager or Scenery Data Not Found");
                GUILayout.EndHorizontal();
                return;
            }
            cullingManager.debug = GUILayout.Toggle(cullingManager.debug, "Debug");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Reflection Refresh Delay: ");
            // Text that doesn't parse leaves delayTime unchanged.
            delayTime = float.TryParse(GUILayout.TextField(delayTime.ToString()), out var delay) ? delay : delayTime;
            if (GUILayout.Button("Apply")) {
                ApplyDelay();
            }
            GUILayout.EndHorizontal();

            scroll = GUILayout.BeginScrollView(scroll);
            PrintCullingDistances();
            GUILayout.EndScrollView();

            PrintCullingTypes();
            
        }

        void ApplyDelay() {
            // Only probes found at the moment of the press receive the delay. Ones created later
            // keep their own value.
            var reflectionProbes = FindObjectsOfType<ReflectionProbeCullingBehaviour>();
            foreach (var rf in reflectionProbes) {
                rf.refreshDelay = delayTime;
            }
        }

        void PrintCullingDistances() {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Culling Distances for this Scene");
            GUILayout.EndHorizontal();

            // Each LOD level other than Invalid is used as an index into cullingDistances through
            // its integer value, so each such value must be a valid index there.
            foreach (LodLevel level in EnumUtils.GetValues<LodLevel>()) {
                if(level == LodLevel.Invalid) {
                    continue;
                }
                GUILayout.BeginHorizontal();
                GUILayout.Label(level.ToString());
                // Parsed values are written immediately into the first camera's asset. The other
                // cameras see them only after Restart Distances.
                if (float.TryParse(GUILayout.TextField(cullingCameras[0].cullingDistanceScriptable.cullingDistances[(int)level].ToString()), out var distance))
                    cullingCameras[0].cullingDistanceScriptable.cullingDistances[(int)level] = distance;
                GUILayout.EndHorizontal();
            }

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Restart Distances")) {
                // Copies first so that every camera restarts with the first camera's distances.
                CopyValues();
                cullingManager.RestartCullingCameras();
            }
            GUILayout.EndHorizontal();
        }

        void PrintCullingTypes() {
            
            
            scroll2 = GUILayout.BeginScrollView(scroll2);

            foreach(var key in cullingBehaviours.Keys) {
                GUILayout.BeginHorizontal(GUI.skin.box);
                // Strips the namespace prefix for display. Types from other namespaces keep their
                // full name.
                GUILayout.Label($"{key.Replace("Core.CullingSystem.Behaviours.", "")}: {cullingBehaviours[key].Count}");
                GUILayout.EndHorizontal();
            }

            GUILayout.EndScrollView();

            if (GUILayout.Button("Refresh")) {
                RefreshBehaviours();
            }
        }

        /// <summary>
        /// Copies camera 0's distances into each camera, including camera 0 itself, using camera
        /// 0's array length as the count for all of them.
        /// </summary>
        void CopyValues() {
            for (int i = 0; i < cullingCameras.Length; i++) {
                for (int j = 0; j < cullingCameras[0].cullingDistanceScriptable.cullingDistances.Length; j++) {
                    cullingCameras[i].cullingDistanceScriptable.cullingDistances[j] = 
                    cullingCameras[0].cullingDistanceScriptable.cullingDistances[j];
                }
            }
        }
    }
}
