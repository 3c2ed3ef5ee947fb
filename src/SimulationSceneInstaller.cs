/*
 * Configures the simulation scene container: a shared ServiceHelper, the scenery service, the
 * scene services, and the orchestrator with its plugins. For the current simulator mode it also
 * chooses which plugin list and which ordered list of service types the orchestrator receives.
 * Each list comes from the product model when it supplies one, otherwise from a static default.
 * Several steps read the static Configuration and SimMode, so those must be set first. Many
 * services are bound both to their own interface and to ISceneService, which places them in that
 * shared collection.
 */
using Core.CullingSystem;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Signals;
using TellaDor.Services;
using TellaDor.Services.Audio;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using Zenject;
using TellaDor.EventLog;
using TellaDor.SimulatorModes;
using TellaDor.Services.Replay;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.Services.VR;
using TellaDor.Services.TrainingManager;

public class SimulationSceneInstaller : JALTALORMonoInstaller
{
    /// <summary>
    /// Inspector options that can restrict the scene service order to a hand-picked subset.
    /// </summary>
    [Serializable]
    public class Settings
    {
        [Serializable]
        public class ServiceEnableInfo
        {
            /// <summary>
            /// Short interface name such as ISceneryService, matched case-insensitively as a
            /// substring of each candidate type name.
            /// </summary>
            [DropdownSubtypesOf(typeof( ISceneService ), true)]
            public string serviceName;
            public bool enabled;
        }

        /// <summary>
        /// When false, enabledServices is ignored and the mode's list is used unchanged.
        /// </summary>
        public bool useDebugList;
        public List<ServiceEnableInfo> enabledServices;
        /// <summary>
        /// Clears the list and adds one enabled entry per type in SceneInitializationOrder, so
        /// earlier toggles are lost and the other mode lists are not consulted.
        /// </summary>
        public void HelpFillEnabledServices()
        {
            if (enabledServices == null) enabledServices = new List<ServiceEnableInfo>();
            enabledServices.Clear();
            foreach (var service in ServicesInitializationList.SceneInitializationOrder)
            {
                var serviceInfo = new ServiceEnableInfo();
                string serviceName = service.ToString();
                // Drops the namespace, so Ns.ISceneryService becomes ISceneryService; with no dot,
                // LastIndexOf gives -1 and the whole name is kept.
                serviceName = serviceName.Substring(serviceName.LastIndexOf(".") + 1);
                serviceInfo.serviceName = serviceName;
                serviceInfo.enabled = true;
                enabledServices.Add(serviceInfo);
            }
        }

        /// <summary>
        /// Defaults to true; false skips the event history logger entirely.
        /// </summary>
        public bool installHistoryLog = true;
    }

    /// <summary>
    /// Prefabs assigned in the inspector for the FromPrefab bindings. replayService is used only in
    /// replay mode, recorderService only outside replay for products without IsPI, and
    /// vehicleWiperManager only in simulation mode.
    /// </summary>
    public GameObject spawnService;
    public GameObject spawnPointService;
    public GameObject vehicleService;
    public GameObject eventHistoryLog;
    public GameObject recorderService;
    public GameObject replayService;
    public GameObject specialScreenService;
    public GameObject physicEnvironmentService;
    public GameObject frameRateService;
    public GameObject rearviewCamera;
    public GameObject vehicleLightsController;
    public GameObject vehicleWiperManager;

    public Settings settings;

    /// <summary>
    /// One instance, bound both as itself and as IDisposable so that the container's disposal pass
    /// reaches it.
    /// </summary>
    private ServiceHelper _serviceHelper;

    /// <summary>
    /// Resources path shared by the three bindings of the training-manager scene service.
    /// </summary>
    const string TrainingRuntimePrefabName = "Prefabs/TrainingManagerRuntimeService";
    public override void InstallBindings()
    {
        Debug.Log("Installing SimulationSceneInstaller");
        _serviceHelper = new ServiceHelper();
        Container.BindInstance(_serviceHelper).AsSingle();
        Container.BindInstance((IDisposable)_serviceHelper).AsSingle();
        // The scenery service comes from the "SceneryService" resources prefab, with one instance
        // serving all its interfaces.
        Container.BindAllInterfaces<GlobalSceneryService>().To<GlobalSceneryService>().FromPrefabResource("SceneryService").AsSingle();

        // The install steps run in this order. The training-manager step resolves IContextService
        // during installation, and no step here binds it, so it must come from an enclosing
        // container.
        InstallSceneSignals();
        InstallSceneGuiService();
        InstallSceneAudioService();
        InstallPhysicEnvironmentService();
        InstallRearviewService();
        InstallFrameRateService();
        InstallSpawnPointService();
        InstallSpawnService();
        InstallVehicleServices();
        InstallHistoryLog();
        InstallOrchestrator();
        InstallReplay();
        InstallNetwork();
        InstallUdpListener();
        InstallSceneVrService();
        InstallCullingService();
        InstallStateFullService();
        InstallTrainingManagerRuntimeService();
        InstallSpecialScreenService();
        InstallDriverLicenseService();
        InstallAlgoryxServices();
    }
    private void InstallSceneSignals()
    {
        Container.BindSignal<SpawnRequestedSignalByTransform>();
        Container.BindSignal<SpawnRequestedSignalByVectorQuaternion>();
    }

    private void InstallSceneGuiService()
    {
        Container.BindAllInterfaces<SceneGUIService>().To<SceneGUIService>().AsSingle();
    }

    private void InstallSceneAudioService()
    {
        Container.BindAllInterfaces<SceneAudioService>().To<SceneAudioService>().AsSingle();
    }

    private void InstallPhysicEnvironmentService()
    {
        Container.BindAllInterfaces<PhysicEnvironmentService>().To<PhysicEnvironmentService>().FromPrefab(physicEnvironmentService).AsSingle();
    }

    private void InstallRearviewService()
    {
        Container.BindAllInterfaces<RearviewService>().To<RearviewService>().AsSingle();
        // Transient: every injection of RearviewCameras instantiates a fresh copy of the prefab,
        // while RearviewService stays single.
        Container.Bind<RearviewCameras>().FromPrefab(rearviewCamera).AsTransient();
    }

    private void InstallFrameRateService()
    {
        Container.BindAllInterfaces<TellaDor.Services.FrameRateService.FrameRateService>().To<TellaDor.Services.FrameRateService.FrameRateService>().FromPrefab(frameRateService).AsSingle();
    }

    /// <summary>
    /// Plugins are bound first. Then the plugin type list (id "pluginConfiguration") goes only to
    /// OrchestratorFromList and the service order (id "initializationOrder") only to
    /// ServicesLoaderPlugin. The orchestrator itself is one instance from the "Orchestrator"
    /// resources prefab.
    /// </summary>
    private void InstallOrchestrator()
    {
        InstallPlugins();
        InstallOrchestratorConfiguration();
        // The order is computed once here from the current settings; later inspector changes do
        // not reach it.
        Container.BindInstance(GetServiceListToInitializeByOrder()).WithId("initializationOrder").WhenInjectedInto<ServicesLoaderPlugin>();
        Container.BindAllInterfaces<OrchestratorFromList>().To<OrchestratorFromList>().FromPrefabResource("Orchestrator").AsSingle();
    }

    private void InstallOrchestratorConfiguration()
    {
        Container.BindInstance(GetOrchestratorPlugins()).WithId("pluginConfiguration").WhenInjectedInto<OrchestratorFromList>();
    }

    /// <summary>
    /// Picks the plugin type list by mode. Test-scene mode is checked first, so it wins over any
    /// other mode check that also holds. Replay and the final branch prefer the product model's
    /// list and fall back to the static default when it is null; training-manager and test-scene
    /// ignore the product. Instructor mode lands in the final branch, so a null
    /// product.ScenePluginInitializationOrder gives SimulationConfiguration.
    /// </summary>
    private List<Type> GetOrchestratorPlugins()
    {
        List<Type> plugins;
        IProductModel product = Configuration.ProductModel;
        if (SimMode.IsTestSceneMode())
        {
            plugins = OrchestratorPluginsConfigurations.DebugConfiguration;
        }
        else if (SimMode.IsReplayMode())
        {
            plugins = product.ReplayPluginsInitializationOrder ?? OrchestratorPluginsConfigurations.ReplayConfiguration;
        }
        else if (SimMode.IsTrainingManagerMode())
        {
            plugins = OrchestratorPluginsConfigurations.TrainingManagerConfiguration;
        }
        else
        {
            plugins = product.ScenePluginInitializationOrder ?? OrchestratorPluginsConfigurations.SimulationConfiguration;
        }

        return plugins;
    }

    /// <summary>
    /// Each mode check is a separate if, so every check that holds adds its bindings. Each plugin
    /// is bound twice, to its own interface and to IOrchestratorPlugin, both AsSingle on the same
    /// concrete type, so Zenject shares one instance between the two bindings.
    /// </summary>
    private void InstallPlugins()
    {
        if (SimMode.IsInstructorMode())
        {
            Container.Bind<IExerciseConfigurationPlugin>().To<NetExerciseConfigurationPlugin>().AsSingle();
            Container.Bind<IOrchestratorPlugin>().To<NetExerciseConfigurationPlugin>().AsSingle();
        }

        if (SimMode.IsReplayMode())
        {
            Container.Bind<IExerciseConfigurationPlugin>().To<ReplayExerciseConfigurationPlugin>().AsSingle();
            Container.Bind<IOrchestratorPlugin>().To<ReplayExerciseConfigurationPlugin>().AsSingle();
        }

        if (SimMode.IsSimulationMode())
        {
            Container.Bind<IExerciseConfigurationPlugin>().To<SimExerciseConfigurationPlugin>().AsSingle();
            Container.Bind<IOrchestratorPlugin>().To<SimExerciseConfigurationPlugin>().AsSingle();
        }

        if (SimMode.IsTrainingManagerMode())
        {
            Container.Bind<IExerciseConfigurationPlugin>().To<SimExerciseConfigurationPlugin>().AsSingle();
            Container.Bind<IOrchestratorPlugin>().To<SimExerciseConfigurationPlugin>().AsSingle();

            // Training-manager mode also gets the TM loader plugin on top of the simulation
            // exercise plugin.
            Container.Bind<ITMLoaderPlugin>().To<TMLoaderPlugin>().AsSingle();
            Container.Bind<IOrchestratorPlugin>().To<TMLoaderPlugin>().AsSingle();



        }
        if (SimMode.IsTestSceneMode())
        {
            Container.Bind<IExerciseConfigurationPlugin>().To<SceneExerciseConfigurationPlugin>().AsSingle();
            Container.Bind<IOrchestratorPlugin>().To<SceneExerciseConfigurationPlugin>().AsSingle();
        }
        // From here on the bindings are unconditional: the services-loader, scenes-loader,
        // scene-inject and three network-step plugins join the IOrchestratorPlugin set in every
        // mode.
        Container.Bind<IServicesLoaderPlugin>().To<ServicesLoaderPlugin>().AsSingle();
        Container.Bind<IOrchestratorPlugin>().To<ServicesLoaderPlugin>().AsSingle();

        Container.Bind<IScenesLoaderPlugin>().To<ScenesLoaderPlugin>().AsSingle();
        Container.Bind<IOrchestratorPlugin>().To<ScenesLoaderPlugin>().AsSingle();

        Container.Bind<ISceneInjectPlugin>().To<SceneInjectPlugin>().AsSingle();
        Container.Bind<IOrchestratorPlugin>().To<SceneInjectPlugin>().AsSingle();

        Container.Bind<INetInitializeFirstStepPlugin>().To<NetInitializeFirstStepPlugin>().AsSingle();
        Container.Bind<IOrchestratorPlugin>().To<NetInitializeFirstStepPlugin>().AsSingle();

        Container.Bind<INetInitializeSecondStepPlugin>().To<NetInitializeSecondStepPlugin>().AsSingle();
        Container.Bind<IOrchestratorPlugin>().To<NetInitializeSecondStepPlugin>().AsSingle();

        Container.Bind<INetInitializeThirdStepPlugin>().To<NetInitializeThirdStepPlugin>().AsSingle();
        Container.Bind<IOrchestratorPlugin>().To<NetInitializeThirdStepPlugin>().AsSingle();

        // ExerciseInstantiatorPlugin has no interface of its own here and is reachable only
        // through IOrchestratorPlugin.
        Container.Bind<IOrchestratorPlugin>().To<ExerciseInstantiatorPlugin>().AsSingle();
    }
    /// <summary>
    /// Chooses the ordered service types for ServicesLoaderPlugin. It checks replay, then
    /// instructor, then training-manager, else uses the plain simulation order, and each branch
    /// prefers the product model's list over the ServicesInitializationList default.
    /// </summary>
    private List<Type> GetServiceListToInitializeByOrder()
    {
        List<Type> list;

        IProductModel product = Configuration.ProductModel;
        if (SimMode.IsReplayMode())
        {
            list = product.ReplaySceneInitializationOrder ?? ServicesInitializationList.ReplaySceneInitializationOrder;
        }
        else if (SimMode.IsInstructorMode())
        {
            list = product.NetworkSceneInitializationOrder ?? ServicesInitializationList.NetworkSceneInitializationOrder;
        }
        else if (SimMode.IsTrainingManagerMode())
        {
            list = product.TrainingManagerInitializationOrder ?? ServicesInitializationList.TrainingManagerInitializationOrder;
        }
        else
        {
            list = product.SceneInitializationOrder ?? ServicesInitializationList.SceneInitializationOrder;
        }
        // Without the debug list, the chosen list object itself is returned, not a copy.
        if (!settings.useDebugList) return list;

        var enabledServices = settings.enabledServices;

        var resultList = new List<Type>();
        foreach (var item in list)
        {
            // The lowercased type name is tested against each entry's lowercased name as a
            // substring, and FirstOrDefault takes the first matching entry in enabledServices
            // order. For example, IVehicleService becomes ivehicleservice and matches an entry
            // IVehicleService, but an entry named Service placed earlier would match every type.
            var serviceName = item.Name.ToLower();
            var enabledInfo = enabledServices.FirstOrDefault(serviceEnabled => serviceName.Contains(serviceEnabled.serviceName.ToLower()));

            // A type with no matching entry is dropped, exactly like a disabled one, so an empty
            // enabledServices yields an empty order.
            if (enabledInfo == null) continue;

            // The result keeps the order of the mode's list, not the order of enabledServices.
            if (enabledInfo.enabled) resultList.Add(item);
        }

        return resultList;
    }

    private void InstallHistoryLog()
    {
        if (!settings.installHistoryLog) return;
        Container.Bind<EventHistoryLogger>().FromPrefab(eventHistoryLog).AsSingle();
        // The IDisposable binding puts the logger in the container's disposal list alongside the
        // ServiceHelper.
        Container.Bind<IDisposable>().To<EventHistoryLogger>().FromPrefab(eventHistoryLog).AsSingle();
    }

    private void InstallSpawnService()
    {
        Container.BindAllInterfaces<GameObjectCreationService>().To<GameObjectCreationService>().FromPrefab(spawnService).AsSingle();
        Container.BindAllInterfaces<VehicleSpawnerService>().To<VehicleSpawnerService>().AsSingle();
    }
    private void InstallVehicleServices()
    {
        Container.BindAllInterfaces<VehicleConfigurationParserService>().To<VehicleConfigurationParserService>().AsSingle();
        Container.BindAllInterfaces<VehicleFactory.VehicleFactoryService>().To<VehicleFactory.VehicleFactoryService>().AsSingle();
        Container.BindAllInterfaces<VehicleDynamics.VehicleService>().To<VehicleDynamics.VehicleService>().FromPrefab(vehicleService).AsSingle();
        Container.Bind<IVehicleLightsController>().To<VehicleLightsController>().FromPrefab(vehicleLightsController).AsSingle();
        if (SimMode.IsSimulationMode())
        {
            Container.BindAllInterfaces<TellaDor.Vehicles.VehicleWiperManager>().To<TellaDor.Vehicles.VehicleWiperManager>().FromPrefab(vehicleWiperManager).AsSingle();
        }
    }
    private void InstallSpawnPointService()
    {
        Container.BindAllInterfaces<SpawnPointService>().To<SpawnPointService>().FromPrefab(spawnPointService).AsSingle();
    }
    /// <summary>
    /// Replay mode gets the replay scene service; other modes get the recorder, except products
    /// with IsPI set, which get neither.
    /// </summary>
    private void InstallReplay()
    {
        if (SimMode.IsReplayMode())
        {
            Container.BindAllInterfaces<ReplaySceneService>().To<ReplaySceneService>().FromPrefab(replayService).AsSingle();
        }
        else if (!Configuration.ProductModel.IsPI)
        {
            Container.BindAllInterfaces<RecordService>().To<RecordService>().FromPrefab(recorderService).AsSingle();
        }
    }
    private void InstallNetwork()
    {
        // NonLazy makes the container create the session manager at startup even if nothing
        // injects it; UDPListener below is handled the same way.
        Container.Bind<NetworkSessionManager>().AsSingle().NonLazy();
        Container.BindSignal<SimClosingNetSessionSignal>();
        Container.BindSignal<PILeavingNetSessionSignal>();
        Container.BindSignal<PIClosedNetSessionSignal>();
    }

    private void InstallUdpListener()
    {
        Container.Bind<UDPListener>().AsSingle().NonLazy();
    }

    private void InstallSceneVrService()
    {
        Container.Bind<ISceneVRService>().To<SceneVRService>().AsSingle();
        // The second binding adds the same single SceneVRService to the ISceneService collection;
        // the culling, stateful, training-manager, special-screen and driver-target services below
        // follow the same pattern.
        Container.Bind<ISceneService>().To<SceneVRService>().AsSingle();
    }

    private void InstallCullingService()
    {
        // Two culling managers, each instantiated once from its own resources prefab.
        Container.Bind<CullingManager>().FromPrefabResource("CullingManager").AsSingle();
        Container.Bind<Legacy.Culling.CullingManager>().FromPrefabResource("DeformableSurfaceCullingManager").AsSingle();
        Container.Bind<ICullingService>().To<CullingService>().AsSingle();
        Container.Bind<ISceneService>().To<CullingService>().AsSingle();
    }

    private void InstallStateFullService()
    {
        Container.Bind<IStatefulGOsService>().To<StatefulGOsService>().AsSingle();
        Container.Bind<ISceneService>().To<StatefulGOsService>().AsSingle();
    }

    private void InstallTrainingManagerRuntimeService()
    {
        // Three bindings to the same resources prefab: the interface, the ISceneService collection
        // and the concrete class.
        Container.Bind<ITrainingManagerSceneService>().To<TrainingManagerSceneService>().FromPrefabResource(TrainingRuntimePrefabName).AsSingle();
        Container.Bind<ISceneService>().To<TrainingManagerSceneService>().FromPrefabResource(TrainingRuntimePrefabName).AsSingle();

        Container.Bind<TrainingManagerSceneService>().To<TrainingManagerSceneService>().FromPrefabResource(TrainingRuntimePrefabName).AsSingle();

        string productRoot = Configuration.ProductModel.ProductRoot;
        // Case-insensitive comparison of the product root against the literal root name;
        // ProductRoot must be non-null because Equals is called on it.
        bool isSim = productRoot.Equals("LOGSIM", StringComparison.InvariantCultureIgnoreCase);

        // Reads the context variable ExerciseType as a bool; true enables the branches below.
        bool isExerciseGT = Container.Resolve<IContextService>().GetVariableValue<bool>("ExerciseType");
        // The two branches are exclusive through isSim, and both need simulation mode. Other
        // product roots get the automotive inside-trigger helper, which also runs as
        // IInitializable; the matching root gets a training-manager step instead.
        if (!isSim && SimMode.IsSimulationMode() && isExerciseGT)
        {
            Container.Bind<IInitializable>().To<IsInsideTriggerAutomotive>().AsSingle();
            Container.Bind<IIsInsideTriggerHelper>().To<IsInsideTriggerAutomotive>().AsSingle();
        }
        if (isSim && SimMode.IsSimulationMode() && isExerciseGT)
        {
            Container.Bind<global::TrainingManager.BaseTrainingManagerStep>().To<LogSimAssetTMStep>().AsSingle();
        }

    }
    private void InstallSpecialScreenService()
    {
        Container.Bind<ISpecialScreenService>().To<SpecialScreenService>().FromPrefab(specialScreenService).AsSingle();
        Container.Bind<ISceneService>().To<SpecialScreenService>().FromPrefab(specialScreenService).AsSingle();
    }
    private void InstallDriverLicenseService()
    {
        Container.Bind<IDriverTargetService>().To<DriverTargetService>().AsSingle();
        Container.Bind<ISceneService>().To<DriverTargetService>().AsSingle();
    }

    private void InstallAlgoryxServices()
    {
        // The collision and scene-object services and the dynamic-objects manager prefab are bound
        // only when the product model enables them.
        if (Configuration.ProductModel.EnableAlgoryx)
        {
            Container.BindAllInterfaces<TellaDor.Services.Algoryx.AlgoryxCollisionsService>().To<TellaDor.Services.Algoryx.AlgoryxCollisionsService>().AsSingle();
            Container.BindAllInterfaces<Tellador.DynamicObject.Services.SceneObjectsService>().To<Tellador.DynamicObject.Services.SceneObjectsService>().AsSingle();
            Container.Bind<Tellador.DynamicObject.Services.AGXDynamicObjectsManager>().FromPrefabResource("AGXDynamicObjectsManager").AsSingle();
        }
    }

    /// <summary>
    /// Inspector context-menu entry that rebuilds settings.enabledServices from the default scene
    /// order.
    /// </summary>
    [ContextMenu("Fill All Enabled Services")]
    void HelpFillEnabledServices()
    {
        settings.HelpFillEnabledServices();
    }
}
