// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes hold root GameObjects; loading a scene
// by name runs what the host registered for that name (UnityHost.AddScene) in place of the scene file.
// Loads happen in the player loop after Update, as in Unity; a single load destroys the other scenes'
// objects except those kept with DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal int handleValue;

        public int handle
        {
            get { return handleValue; }
        }

        public string name
        {
            get { return SceneManager.Info(this)?.Name; }
        }

        public string path
        {
            // The path is built from the name under a fixed Assets/Scenes folder, whereas Unity
            // returns the path where the scene asset actually lies.
            get { return name == null ? null : "Assets/Scenes/" + name + ".unity"; }
        }

        public int buildIndex
        {
            get { return SceneManager.Info(this)?.BuildIndex ?? -1; }
        }

        public bool isLoaded
        {
            get { return SceneManager.Info(this)?.Loaded ?? false; }
        }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        public bool IsValid()
        {
            return SceneManager.Info(this) != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            // Unity throws an ArgumentException when the scene is invalid or not loaded; this stub
            // makes no such check and just filters the live root objects by handle.
            var self = this;
            return GameObject.AllGameObjects
                .Where(g => g.LiveInScene && g.transform.parent == null && g.sceneValue.handleValue == self.handleValue)
                .ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.handleValue == rhs.handleValue;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.handleValue != rhs.handleValue;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).handleValue == handleValue;
        }

        public override int GetHashCode()
        {
            return handleValue;
        }
    }

    public static class SceneManager
    {
        internal sealed class SceneInfo
        {
            internal string Name;
            internal int BuildIndex;
            internal bool Loaded;
        }

        private sealed class PendingLoad
        {
            internal string Name;
            internal LoadSceneMode Mode;
            internal AsyncOperation Operation;
            internal bool Unload;
            internal Scene Scene;
        }

        private static readonly Dictionary<int, SceneInfo> scenes = new Dictionary<int, SceneInfo>();
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<string> buildOrder = new List<string>();
        private static readonly List<PendingLoad> pending = new List<PendingLoad>();
        private static int nextHandle;
        private static Scene activeScene;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            ResetScenes();
        }

        internal static Scene DontDestroyOnLoadScene { get; private set; }

        public static int sceneCountInBuildSettings
        {
            get { return buildOrder.Count; }
        }

        internal static SceneInfo Info(Scene scene)
        {
            SceneInfo info;
            return scenes.TryGetValue(scene.handleValue, out info) ? info : null;
        }

        internal static void AddSceneBuilder(string name, Action build)
        {
            if (!builders.ContainsKey(name))
            {
                buildOrder.Add(name);
            }
            builders[name] = build;
        }

        internal static bool HasScene(string name)
        {
            return builders.ContainsKey(name);
        }

        internal static void ResetScenes()
        {
            scenes.Clear();
            builders.Clear();
            buildOrder.Clear();
            pending.Clear();
            nextHandle = 1;
            DontDestroyOnLoadScene = NewScene("DontDestroyOnLoad", -1, -1);
            activeScene = NewScene(string.Empty, -1, 0);
        }

        private static Scene NewScene(string name, int buildIndex, int handle = 0)
        {
            var scene = new Scene { handleValue = handle != 0 ? handle : nextHandle++ };
            scenes[scene.handleValue] = new SceneInfo { Name = name, BuildIndex = buildIndex, Loaded = true };
            return scene;
        }

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        public static Scene GetSceneByName(string name)
        {
            return scenes.Where(s => s.Key > 0 && s.Value.Loaded && s.Value.Name == name)
                .Select(s => new Scene { handleValue = s.Key }).FirstOrDefault();
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneBuildIndex, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= buildOrder.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            return LoadSceneAsync(buildOrder[sceneBuildIndex], mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var name = sceneName.Contains("/") ? sceneName.Substring(sceneName.LastIndexOf('/') + 1) : sceneName;
            if (name.EndsWith(".unity", StringComparison.Ordinal))
            {
                name = name.Substring(0, name.Length - ".unity".Length);
            }
            if (!builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var operation = new AsyncOperation();
            pending.Add(new PendingLoad { Name = name, Mode = mode, Operation = operation });
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Unity refuses to unload the last loaded scene, while this stub queues the unload of
            // any valid, loaded scene, even the active or only one.
            if (!scene.IsValid() || !scene.isLoaded)
            {
                return null;
            }
            var operation = new AsyncOperation();
            pending.Add(new PendingLoad { Unload = true, Scene = scene, Operation = operation });
            return operation;
        }

        internal static void RunPendingOperations()
        {
            foreach (var load in pending.ToList())
            {
                // A load held back by allowSceneActivation stops at progress 0.9, as in Unity.
                // Here, though, the loads and unloads queued after it still run, whereas Unity
                // holds back the async operations queued after it until it may activate.
                if (!load.Unload && !load.Operation.allowSceneActivation)
                {
                    load.Operation.progress = 0.9f;
                    continue;
                }
                pending.Remove(load);
                if (load.Unload)
                {
                    Unload(load.Scene);
                }
                else
                {
                    Load(load.Name, load.Mode);
                }
                load.Operation.Complete();
            }
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var loaded in scenes.Where(s => s.Key > 0 && s.Value.Loaded).Select(s => new Scene { handleValue = s.Key }).ToList())
                {
                    Unload(loaded);
                }
            }
            var scene = NewScene(name, buildOrder.IndexOf(name));
            var previous = activeScene;
            activeScene = scene;
            UnityHost.BuildScene(builders[name]);
            if (mode == LoadSceneMode.Single)
            {
                Time.LevelLoaded();
                activeSceneChanged?.Invoke(previous, scene);
            }
            else
            {
                activeScene = previous;
            }
            sceneLoaded?.Invoke(scene, mode);
        }

        // What the player does when the application quits: every loaded scene goes, the last loaded first and the
        // DontDestroyOnLoad objects last, its objects disabled and destroyed (OnDisable, OnDestroy).
        internal static void UnloadAllAtQuit()
        {
            foreach (var handle in scenes.Where(s => s.Value.Loaded).Select(s => s.Key).OrderByDescending(h => h).ToList())
            {
                foreach (var root in new Scene { handleValue = handle }.GetRootGameObjects())
                {
                    root.DestroyNow();
                }
                scenes[handle].Loaded = false;
            }
            pending.Clear();
        }

        private static void Unload(Scene scene)
        {
            foreach (var root in scene.GetRootGameObjects())
            {
                root.DestroyNow();
            }
            scenes[scene.handleValue].Loaded = false;
            sceneUnloaded?.Invoke(scene);
        }
    }
}
