// What the project's assets hold for the culling and the remaining tools, built in code as the host builds the other
// assets:
// - the CullingManager prefab's seven LOD distances (10, 25, 50, 100, 200, 400 and 800 m);
// - the environment cameras' CullingCamera (the camera prefab's component), which adds each camera to the culling;
// - Testland's culled objects: three signs by the road of the spawn points (which runs along +x from x = 120), 40 m
//   ahead of the first spawn point, 150 m ahead and 30 m behind it, each a culling sphere of 2 m whose model is
//   shown (DeactiveGameObjectCullingBehaviour) while a camera sees it nearer than 100 m (LodLevel.Mid);
// - the starting scene's multidisplay activation (SMKMultidisplay), which activates the second to fourth displays
//   that are connected;
// - the performance debugger prefab (Resources "PerformanceDebugger"), which a developer puts in the running
//   program (the host's --performance-debugger): its manager with the FPS counter and the FPS window, which logs
//   the counter's FPS, memory and render figures to Temp/FpsMemory/*.csv, and the windows that list the cameras,
//   the lights and the LOD groups of the scene and record and replay keystrokes.
using Core.CullingSystem;
using Core.CullingSystem.Behaviours;
using FENVENIA.PerformanceDebugger;
using FENVENIA.PerformanceDebugger.Windows;
using UnityEngine;

namespace TellaDor.Host
{
    public static class PerceptionCullingTools
    {
        public static readonly float[] LodDistances = { 10f, 25f, 50f, 100f, 200f, 400f, 800f };

        // The sign positions along the road (x) from the first spawn point at x = 120.
        public static readonly float[] SignsAlongRoad = { 160f, 270f, 90f };

        // The CullingManager prefab's LOD distances (SimulationScene registers the prefab).
        public static void Manager()
        {
            Resources.Load<GameObject>("CullingManager").GetComponent<CullingManager>().lodDistances = (float[])LodDistances.Clone();
        }

        // The environment camera prefab's CullingCamera (the LOD distances of the manager).
        public static void Camera(GameObject environmentCameraTemplate)
        {
            environmentCameraTemplate.AddComponent<CullingCamera>();
        }

        public const string PerformanceDebuggerPrefab = "PerformanceDebugger";

        // The performance debugger prefab: its manager and FPS counter, and the FPS window.
        public static void Define()
        {
            var prefab = UnityHost.CreatePrefab(PerformanceDebuggerPrefab);
            var manager = prefab.AddComponent<PerformanceDebuggerManager>();
            manager.afps = UnityHost.BuildAsset(() => new GameObject("AFPSCounter")).AddComponent<CodeStage.AdvancedFPSCounter.AFPSCounter>();
            manager.afps.transform.SetParent(prefab.transform, false);
            var fps = UnityHost.BuildAsset(() => new GameObject("FPSWindow")).AddComponent<FPSWindow>();
            fps.transform.SetParent(prefab.transform, false);
            Window<CamerasWindow>(prefab, 1);
            Window<LightsWindow>(prefab, 2);
            Window<LODGroupWindow>(prefab, 3);
            Window<InputWindow>(prefab, 4);
            UnityHost.AddResource(PerformanceDebuggerPrefab, prefab);
        }

        // A window of the performance debugger prefab, its own child with its index (its GUI window's id).
        private static void Window<T>(GameObject prefab, int index) where T : BaseWindow
        {
            var window = UnityHost.BuildAsset(() => new GameObject(typeof(T).Name)).AddComponent<T>();
            window.windowIndex = index;
            window.windowPosition = new Rect(0f, 0f, 300f, 250f);
            window.transform.SetParent(prefab.transform, false);
        }

        // The starting scene's multidisplay activation.
        public static void StartingScene()
        {
            new GameObject("Multidisplay").AddComponent<SMKMultidisplay>();
        }

        // Testland's culled signs, 4 m right of the road.
        public static void SceneryObjects()
        {
            for (var i = 0; i < SignsAlongRoad.Length; i++)
            {
                var sphere = new GameObject("CulledSign" + (i + 1)).AddComponent<CullingSphere>();
                sphere.transform.position = new Vector3(SignsAlongRoad[i], 2f, -49f);
                sphere.radius = 2f;
                var model = new GameObject("Model").AddComponent<DeactiveGameObjectCullingBehaviour>();
                model.transform.SetParent(sphere.transform, false);
                model.cullingSphere = sphere;
                model.maxVisibleDistance = LodLevel.Mid;
                sphere.cullingBehaviours.Add(model);
            }
        }
    }
}
