// What the project's assets hold for the culling and the remaining tools, built in code as the host builds the other
// assets:
// - the CullingManager prefab's seven LOD distances (10, 25, 50, 100, 200, 400 and 800 m);
// - the environment cameras' CullingCamera (the camera prefab's component), which adds each camera to the culling,
//   and the distances' asset that they share;
// - Testland's culled objects: three signs by the road of the spawn points (which runs along +x from x = 120), 40 m
//   ahead of the first spawn point, 150 m ahead and 30 m behind it, each a culling sphere of 2 m whose model is
//   shown (DeactiveGameObjectCullingBehaviour) while a camera sees it nearer than 100 m (LodLevel.Mid);
// - the starting scene's multidisplay activation (SMKMultidisplay), which activates the second to fourth displays
//   that are connected;
// - the performance debugger prefab (Resources "PerformanceDebugger"), which a developer puts in the exercises of the
//   running program (the host's --performance-debugger): once the simulation scene has loaded its exercise, the
//   scene's container instantiates it, so that its windows take the scene's services; it outlives the scene. It
//   holds its manager with the FPS counter, the FPS window, which logs the counter's FPS, memory and render figures
//   to Temp/FpsMemory/*.csv, and the project's other windows: cameras (with their layers), lights (with theirs), LOD
//   groups, keystrokes recorded and replayed, culling, environment, frame rate service, global shader variables,
//   help, hierarchy, loaded bundles, locutions, materials, memory, post-processing, and the AGX dynamics window that
//   the Debug_ShowDynamicsInfo action shows.
using Core.CullingSystem;
using Core.CullingSystem.Behaviours;
using FENVENIA.PerformanceDebugger;
using FENVENIA.PerformanceDebugger.Windows;
using TellaDor.Services;
using UnityEngine;
using Zenject;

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

        // The environment camera prefab's CullingCamera (the LOD distances of the manager), with the distances' asset
        // that the cameras share.
        public static void Camera(GameObject environmentCameraTemplate)
        {
            var distances = ScriptableObject.CreateInstance<CullingDistance>();
            distances.cullingDistances = (float[])LodDistances.Clone();
            environmentCameraTemplate.AddComponent<CullingCamera>().cullingDistanceScriptable = distances;
        }

        public const string PerformanceDebuggerPrefab = "PerformanceDebugger";

        // Whether the developer puts the performance debugger in the exercises (set after the start).
        public static bool PerformanceDebugger;

        // The performance debugger prefab: its manager and FPS counter, and its windows.
        public static void Define()
        {
            PerformanceDebugger = false;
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
            Window<CullingWindow>(prefab, 5);
            Window<EnvironmentWindow>(prefab, 6);
            Window<FrameRateWindow>(prefab, 7);
            Window<GlobalShaderVariablesWindow>(prefab, 8);
            Window<HelpWindow>(prefab, 9);
            Window<HierachyWindow>(prefab, 10);
            Window<LoadedBundleWindow>(prefab, 11);
            Window<LocutionWindow>(prefab, 12);
            Window<MaterialsWindow>(prefab, 13);
            Window<MemoryWindow>(prefab, 14);
            Window<PostProcessV2Window>(prefab, 15);
            var agx = UnityHost.BuildAsset(() => new GameObject(nameof(AGXDynamicsDebugWindow))).AddComponent<AGXDynamicsDebugWindow>();
            agx.windowPosition = new Rect(0f, 0f, 250f, 400f);
            agx.transform.SetParent(prefab.transform, false);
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

        // What the simulation scene holds when the developer puts the performance debugger in the exercises.
        public static void SimulationScene()
        {
            if (PerformanceDebugger)
            {
                new GameObject(nameof(PerformanceDebuggerInExercise)).AddComponent<PerformanceDebuggerInExercise>();
            }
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

    // The developer's hand in an exercise: once the scene has loaded the exercise, the performance debugger goes in
    // with the scene's container (unless it is there from an earlier exercise).
    public class PerformanceDebuggerInExercise : MonoBehaviour
    {
        [Inject]
        private void Construct(DiContainer container, IOrchestrator orchestrator)
        {
            orchestrator.OnLoadComplete += () =>
            {
                if (FindObjectOfType<PerformanceDebuggerManager>() == null)
                {
                    container.InstantiatePrefab(Resources.Load<GameObject>(PerceptionCullingTools.PerformanceDebuggerPrefab));
                }
            };
        }
    }
}
