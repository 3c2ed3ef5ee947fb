/*
 * Starts a scene's orchestrator plugins one at a time, in the order of the injected
 * pluginConfiguration list of interface types, and disposes them in reverse. Init maps each
 * configured interface to an injected plugin that implements it, then starts the first plugin.
 * Each completion callback starts the next; after the last one, the scene subscribers run and
 * Ready and OnLoadComplete fire. currentPlugin is the shared cursor: initialization moves it up
 * and disposal walks it back to zero before the maps are dropped and the finalize callback runs. A
 * plugin error is logged, raised, shown on screen and forwarded through OnLoadFailed.
 */
using TellaDor.Exceptions;
using TellaDor.HUD;
using TellaDor.Services.Orchestrator;
using TellaDor.Services.Orchestrator.Plugins;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    public class OrchestratorFromList : MonoBehaviour, IOrchestrator
    {
        public event Action<IOrchestrator> Ready;

        public event LoadProgress OnLoadProgress;
        public event LoadComplete OnLoadComplete;
        public event LoadFailed OnLoadFailed;

        public bool OrchestratorReady { get; private set; }

        [Inject] private INetworkService netService;
        [Inject] private IGUIService guiService;
        [Inject] private IErrorHandler errorHandler;

        [Inject] private List<IOrchestratorPlugin> plugins;
        /// <summary>
        /// The order of this list sets the initialization order, and its reverse sets the disposal
        /// order.
        /// </summary>
        [Inject(Id = "pluginConfiguration")] private List<Type> pluginConfiguration;
        [Inject] private IServicesLoaderPlugin servicesPlugin;

        private Status orchestratorStatus;

        private readonly string logTag = "OrchestratorFromList";

        /// <summary>
        /// One message object is reused for all progress, and OnError overwrites its text with the
        /// error reason.
        /// </summary>
        private IHUDMessage progressMessage = new InterludeMessageData(string.Empty);

        private Dictionary<Type, IOrchestratorPlugin> pluginsMap = new Dictionary<Type, IOrchestratorPlugin>();

        /// <summary>
        /// Index of the next entry to initialize. After full initialization it equals the
        /// configuration count, which disposal counts down from.
        /// </summary>
        private int currentPlugin;

        private List<IInitializeInScene> initializeInSceneList = new List<IInitializeInScene>();

        private List<IFinalizeInExercise> finalizeInExerciseList = new List<IFinalizeInExercise>();

        private List<IFinalizeInScene> finalizeInSceneList = new List<IFinalizeInScene>();

        private Action onFinalizedCallback;

        private void DisposeNet()
        {
            netService.Connection = null;
        }

        public void Init()
        {
            orchestratorStatus = Status.Initializing;

            PluginsToMap();
            InitializeNextPlugin();
        }

        void PluginsToMap()
        {
            foreach (IOrchestratorPlugin plugin in plugins)
            {
                // Only implemented interfaces are compared, so a configured type matches only if
                // it is an interface.
                List<Type> types = new List<Type>(plugin.GetType().GetInterfaces());
                for (int idx = 0; idx < types.Count; idx++)
                {
                    if (pluginConfiguration.Contains(types[idx]))
                    {
                        // When several plugins implement the same configured interface, the first
                        // in the injected list wins.
                        if (!pluginsMap.ContainsKey(types[idx]))
                        {
                            Debug.Log("Map [" + types[idx] + "] -> [" + plugin + "]");
                            pluginsMap.Add(types[idx], plugin);
                        }
                    }
                }
            }
        }

        void InitializeNextPlugin()
        {
            IOrchestratorPlugin plugin;
            // The post-increment moves the cursor whether or not the lookup succeeds, so on a miss
            // the missing type sits at currentPlugin - 1, which the message below uses.
            if (pluginsMap.TryGetValue(pluginConfiguration[currentPlugin++], out plugin))
            {
                plugin.OnPluginInitialized += OnPluginInitialized;
                plugin.OnPluginError += OnError;
                plugin.Initialize(progressMessage);
            }
            else
            {
                string reason = string.Format("Plugin [{0}] not found", pluginConfiguration[currentPlugin - 1]);
                // No further plugin is started after this, so Ready and OnLoadComplete are not
                // raised.
                OnError(43, 1, reason);
            }
        }

        void OnPluginInitialized(IOrchestratorPlugin plugin)
        {
            // Handlers are removed before moving on, so a repeated report from this plugin does
            // not reach this orchestrator again.
            plugin.OnPluginInitialized -= OnPluginInitialized;
            plugin.OnPluginError -= OnError;

            if (currentPlugin < pluginConfiguration.Count)
            {
                InitializeNextPlugin();
            }
            else
            {
                OnServicesInitialized();
            }
        }

        void OnServicesInitialized()
        {
            // Scene subscribers run before OrchestratorReady is set and before Ready fires.
            InitializeInSceneCallback();

            OrchestratorReady = true;

            orchestratorStatus = Status.Initialized;
            if (Ready != null)
            {
                Ready(this);
            }

            if (OnLoadComplete != null)
            {
                OnLoadComplete();
            }
        }

        void OnError(int groupCode, int errorCode, string reason)
        {
            Debug.LogError(logTag + reason);
            errorHandler.RaiseError(groupCode, errorCode, reason);
            progressMessage.message = reason;
            guiService.ShowMessage(progressMessage);

            if (OnLoadFailed != null)
            {
                OnLoadFailed(groupCode, errorCode, reason);
            }
        }

        private void LoadProgress(string info, float percentage)
        {
            if (ObjectUtil.IsNotNull(OnLoadProgress))
            {
                OnLoadProgress(info, percentage);
            }
        }

        public void InvokeEndExercise()
        {
            servicesPlugin.FinalizeInExercise();
            // The services plugin finalizes first, then the registered exercise subscribers.
            FinalizeInExerciseCallback();
        }

        public void InvokeFinalizeInScene(Action onFinalized)
        {
            onFinalizedCallback = onFinalized;
            // The order here is the reverse of exercise end: subscribers finalize first, then the
            // services plugin, then the plugins are disposed.
            FinalizeInSceneCallback();
            servicesPlugin.FinalizeInScene();
            DisposeNextPlugin();
        }

        void DisposeNextPlugin()
        {
            IOrchestratorPlugin plugin;
            // The pre-decrement leaves the cursor on the entry being disposed. For example, with
            // three plugins initialized it goes 3→2, then 1 and 0, disposing entries 2, 1 and 0.
            if (pluginsMap.TryGetValue(pluginConfiguration[--currentPlugin], out plugin))
            {
                plugin.OnPluginDisposed += OnPluginFinalized;
                plugin.OnPluginError += OnError;
                plugin.Dispose();
                GC.Collect();
            }
            else
            {
                string reason = string.Format("Plugin [{0}] not found", pluginConfiguration[currentPlugin]);
                OnError(43, 1, reason);
            }
        }

        void OnPluginFinalized(IOrchestratorPlugin plugin)
        {
            plugin.OnPluginDisposed -= OnPluginFinalized;
            plugin.OnPluginError -= OnError;

            // Once entry 0 has been disposed the cursor is 0, so the chain ends and the cleanup
            // runs.
            if (currentPlugin > 0)
            {
                DisposeNextPlugin();
            }
            else
            {
                OnPluginsDisposed();
            }
        }

        void OnPluginsDisposed()
        {
            DestroyOrchestrator();

            if (ObjectUtil.IsNotNull(onFinalizedCallback))
            {
                onFinalizedCallback();
            }

            onFinalizedCallback = null;

            GC.Collect();
        }

        public void InvokeReboot()
        {
            StartCoroutine(DoReboot());
        }

        IEnumerator DoReboot()
        {
            // Keeps mapped, configured plugins that implement IRebootable, orders them with a
            // comparer built from pluginConfiguration, and yields each Reboot result in turn
            // inside the coroutine.
            IEnumerable<IRebootable> rebootables = pluginsMap
                .Where(element => pluginConfiguration.Contains(element.Key))
                .Where(element => element.Value is IRebootable)
                .OrderBy(element => element.Key, new ComparerBySortedArray<Type>(pluginConfiguration))
                .Select(element => element.Value as IRebootable);
            foreach (IRebootable rebootable in rebootables)
            {
                yield return rebootable.Reboot();
            }
        }

        void DestroyOrchestrator()
        {
            DisposeNet();

            Debug.Log(logTag + string.Format("Dispose Scene Orchestrator [{0}]", GetHashCode()));

            pluginsMap.Clear();
            pluginsMap = null;

            plugins.Clear();
            plugins = null;

            // Closed tells OnDestroy that teardown has already run, so it is not started a second
            // time.
            orchestratorStatus = Status.Closed;
        }

        private void OnDestroy()
        {
            // If the object is destroyed without an explicit finalize, the full teardown still
            // runs, with no callback.
            if (orchestratorStatus != Status.Closed)
            {
                InvokeFinalizeInScene(null);
            }
        }

        /// <summary>
        /// InitializeInSceneCallback walks this list once, when the last plugin finishes, so a
        /// subscriber added after that point is not called.
        /// </summary>
        public void SubscribeInitializeInScene(IInitializeInScene initializeInScene)
        {
            initializeInSceneList.Add(initializeInScene);
        }

        public void SubscribeFinalizeInExercise(IFinalizeInExercise finalizeInExercise)
        {
            finalizeInExerciseList.Add(finalizeInExercise);
        }

        public void SubscribeFinalizeInScene(IFinalizeInScene finalizeInScene)
        {
            finalizeInSceneList.Add(finalizeInScene);
        }

        void InitializeInSceneCallback()
        {
            foreach (IInitializeInScene item in initializeInSceneList)
            {
                item.InitializeInScene();
            }
        }

        void FinalizeInExerciseCallback()
        {
            foreach (IFinalizeInExercise item in finalizeInExerciseList)
            {
                item.FinalizeInExercise();
            }
        }

        void FinalizeInSceneCallback()
        {
            foreach (IFinalizeInScene item in finalizeInSceneList)
            {
                item.FinalizeInScene();
            }
        }

        private enum Status
        {
            Closed,
            Initializing,
            Initialized
        }
    }
}
