// Part of the Unity engine stand-in, not a Unity API: what the host program (the stand-in for the Unity
// player) calls to run the engine. It sets the data folder, registers prefabs, resources and scenes,
// and runs the player loop frame by frame: Start, FixedUpdate, Update, coroutines, LateUpdate, OnGUI, end of frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class UnityHost
    {
        private sealed class PendingDestroy
        {
            internal Object Target;
            internal float Time;
        }

        private static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();

        internal static bool CreatingAssets;

        // GameObjects made while a scene is being built: they wake up together when it is built.
        private static List<GameObject> sceneObjects;

        public static float DefaultDeltaTime = 1f / 60f;

        public static bool QuitRequested { get; internal set; }

        // Whether a frame is running: a device change made during a frame is seen by the next one.
        internal static bool InFrame;

        public static string DataPath
        {
            get { return Application.dataPathValue; }
            set { Application.dataPathValue = value; }
        }

        // Builds an asset (a prefab): GameObjects made inside build are assets, as a prefab is in Unity:
        // their components run no messages until Instantiate clones them into the scene.
        public static T BuildAsset<T>(Func<T> build)
        {
            var previous = CreatingAssets;
            CreatingAssets = true;
            try
            {
                return build();
            }
            finally
            {
                CreatingAssets = previous;
            }
        }

        public static GameObject CreatePrefab(string name)
        {
            return BuildAsset(() => new GameObject(name));
        }

        // Runs build as a scene's content is loaded in Unity: the objects it makes wake up (Awake, OnEnable)
        // only once all of them exist, in script execution order ([DefaultExecutionOrder]), then by creation.
        public static void BuildScene(Action build)
        {
            var outer = sceneObjects;
            var made = new List<GameObject>();
            sceneObjects = made;
            try
            {
                build();
            }
            finally
            {
                sceneObjects = outer;
                foreach (var gameObject in made)
                {
                    gameObject.suspendLifecycle = false;
                }
                var behaviours = made
                    .Where(g => g.RunsLifecycle && g.activeInHierarchy)
                    .SelectMany(g => g.components.OfType<MonoBehaviour>())
                    .OrderBy(ExecutionOrder)
                    .ToList();
                foreach (var behaviour in behaviours)
                {
                    if (behaviour.IsAlive && behaviour.gameObject.activeInHierarchy)
                    {
                        Lifecycle.ComponentActivated(behaviour);
                    }
                }
            }
        }

        internal static void HoldIfBuildingScene(GameObject gameObject)
        {
            if (sceneObjects != null && !gameObject.isAsset)
            {
                gameObject.suspendLifecycle = true;
                sceneObjects.Add(gameObject);
            }
        }

        private static readonly Dictionary<Type, int> executionOrders = new Dictionary<Type, int>();

        // The project's Script Execution Order (Unity's project settings, an asset): the order of a type's Awake,
        // Update and the rest among the others, in place of its [DefaultExecutionOrder].
        public static void SetExecutionOrder(Type type, int order)
        {
            executionOrders[type] = order;
        }

        internal static int ExecutionOrder(MonoBehaviour behaviour)
        {
            var type = behaviour.GetType();
            int order;
            if (!executionOrders.TryGetValue(type, out order))
            {
                var attribute = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
                order = executionOrders[type] = attribute == null ? 0 : attribute.order;
            }
            return order;
        }

        // What Resources.Load finds under path (a prefab, a ScriptableObject, ...).
        public static void AddResource(string path, Object asset)
        {
            Resources.Registry[path] = asset;
        }

        // What SceneManager.LoadScene(name) builds: the host's code in place of the scene file.
        public static void AddScene(string name, Action build)
        {
            SceneManagement.SceneManager.AddSceneBuilder(name, build);
        }

        // A layer of the project's settings (Unity's TagManager), found by LayerMask.NameToLayer.
        public static void AddLayer(int layer, string name)
        {
            LayerMask.Names[layer] = name;
        }

        public static void Frame()
        {
            Frame(DefaultDeltaTime);
        }

        public static void Frame(float deltaTime)
        {
            InFrame = true;
            Time.Advance(deltaTime);
            RunStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.StepFixed();
                ForEachBehaviour("FixedUpdate");
                Coroutines.ResumeFixed();
                RunStarts();
            }
            ForEachBehaviour("Update");
            Coroutines.RunInvocations();
            Coroutines.ResumeFrame();
            SceneManagement.SceneManager.RunPendingOperations();
            ForEachBehaviour("LateUpdate");
            CullingGroup.CullAll();
            GUIDevice.BeginPass();
            // OnGUI runs once a frame in this stub, unlike Unity, which calls it several times a
            // frame (at least a layout and a repaint event).
            ForEachBehaviour("OnGUI");
            GUIDevice.EndPass();
            Coroutines.ResumeEndOfFrame();
            RunDestroys();
            Time.EndFrame();
            InFrame = false;
        }

        public static void Run(int frames)
        {
            for (var i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        // Runs frames until the condition holds; false if it still does not after maxFrames.
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (var i = 0; i < maxFrames && !QuitRequested; i++)
            {
                if (condition())
                {
                    return true;
                }
                Frame();
            }
            return condition();
        }

        // Destroys every object and forgets resources, scenes and time: a fresh engine (used between tests).
        public static void Reset()
        {
            foreach (var gameObject in GameObject.AllGameObjects.Where(g => g.transform.parent == null).ToList())
            {
                gameObject.DestroyNow();
            }
            GameObject.AllGameObjects.Clear();
            foreach (var scriptable in ScriptableObject.AllInstances.ToList())
            {
                scriptable.DestroyNow();
            }
            ScriptableObject.AllInstances.Clear();
            Lifecycle.Behaviours.Clear();
            Coroutines.Clear();
            pendingDestroys.Clear();
            Resources.Registry.Clear();
            CullingGroup.groups.Clear();
            SceneManagement.SceneManager.ResetScenes();
            Time.ResetTime();
            GUIDevice.Reset();
            QuitRequested = false;
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            pendingDestroys.Add(new PendingDestroy { Target = target, Time = Time.time + delay });
        }

        private static void RunStarts()
        {
            foreach (var behaviour in Lifecycle.Behaviours.ToList())
            {
                if (!behaviour.started && behaviour.isActiveAndEnabled && behaviour.gameObject.RunsLifecycle)
                {
                    behaviour.started = true;
                    Lifecycle.Send(behaviour, "Start");
                }
            }
        }

        private static void ForEachBehaviour(string message)
        {
            foreach (var behaviour in Lifecycle.Behaviours.ToList())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Lifecycle.Send(behaviour, message);
                }
            }
        }

        // What the destroyed objects destroy in their OnDestroy goes too, in the same pass, before the next frame.
        private static void RunDestroys()
        {
            List<PendingDestroy> due;
            while ((due = pendingDestroys.Where(p => p.Time <= Time.time).ToList()).Count > 0)
            {
                foreach (var pending in due)
                {
                    pendingDestroys.Remove(pending);
                    pending.Target.DestroyNow();
                }
            }
        }

        internal static void Quit()
        {
            if (QuitRequested)
            {
                return;
            }
            foreach (var behaviour in Lifecycle.Behaviours.ToList())
            {
                Lifecycle.Send(behaviour, "OnApplicationQuit");
            }
            QuitRequested = true;
            SceneManagement.SceneManager.UnloadAllAtQuit();
        }
    }
}
