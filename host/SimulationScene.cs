// What the project's "SimulationScene" (a Unity scene, not in the sources) holds, built in code when the product's
// FSM loads it (GlobalOrchestratorFromList.OnGoToSimulation): its SceneContext with SimulationSceneInstaller and the
// scene installers that bind the scene services of the initialization lists, each prefab that an installer binds
// from (an empty GameObject with the bound component), the Resources that they name, and the simulation scene's FSM
// (ProductFsms.SimulationFsm), which drives the scene orchestrator through the exercise.
using Assets.platform.installers;
using TellaDor.EventLog;
using TellaDor.Services;
using TellaDor.Services.Replay;
using TellaDor.Services.SceneryService;
using TellaDor.Services.Telemetry;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using Zenject;

namespace TellaDor.Host
{
    /// <summary>
    /// Registers the simulation scene and the Testland scenery with the host. The host's Start
    /// calls Define before it loads the starting scene, so the Resources prefabs and the scene
    /// builders are all registered before any scene is built.
    /// </summary>
    public static class SimulationScene
    {
        /// <summary>
        /// The key under which Build is registered with UnityHost.AddScene, so this simulation
        /// scene must be loaded by this exact string.
        /// </summary>
        public const string Name = "SimulationScene";

        // The scenery of the free practice (its SCENARIO parameter).
        public const string Scenery = "Testland";

        // The scene under its name, and the Resources prefabs that its installers load.
        public static void Define()
        {
            // Each AddPrefabResource call makes an empty prefab named after the path, carrying
            // just the one component, and registers it as a Resource under that same path.
            TellaDorHost.AddPrefabResource<OrchestratorFromList>("Orchestrator");
            // Two CullingManager types from different namespaces, kept apart by their Resource
            // paths "CullingManager" and "DeformableSurfaceCullingManager".
            TellaDorHost.AddPrefabResource<Core.CullingSystem.CullingManager>("CullingManager");
            PerceptionCullingTools.Manager();
            TellaDorHost.AddPrefabResource<Legacy.Culling.CullingManager>("DeformableSurfaceCullingManager");
            // The path includes a folder, and Prefab<T> is given the full path, so the prefab's
            // own name is "Prefabs/TrainingManagerRuntimeService" as well.
            TellaDorHost.AddPrefabResource<TrainingManagerSceneService>("Prefabs/TrainingManagerRuntimeService");
            // Build and BuildScenery are only registered here, not run; each runs when its scene
            // is built.
            UnityHost.AddScene(Name, Build);
            UnityHost.AddScene(Scenery, BuildScenery);
            ExerciseChecks.Define();
            LogSim.Define();
            Mining.Define();
            VehicleAudio.Define();
            BusStops.Define();
            Traffic.Define();
        }

        // A scenery scene (a bundle scene, not in the sources): its spawn zone with two spawn points, which the spawn
        // point service finds at the exercise's start, and its ground.
        private static void BuildScenery()
        {
            // The zone is created first so that both spawn points can be made its children, and a
            // new GameObject sits at the origin with no rotation.
            var zone = new GameObject("SpawnZone").AddComponent<SpawnZoneDescriptor>();
            for (var i = 1; i <= 2; i++)
            {
                var point = new GameObject("SpawnPoint" + i).AddComponent<SpawnPointDescriptor>();
                // With worldPositionStays false the child keeps local coordinates. Because the
                // zone sits at the origin with no rotation, the position set next is the same in
                // world space.
                point.transform.SetParent(zone.transform, false);
                // The points are spaced 100 apart along z. For i = 1 the point is at (120, 2,
                // -45), and for i = 2 it is at (120, 2, 55). Both face yaw 90°.
                point.transform.SetPositionAndRotation(new Vector3(120f, 2f, -45f + 100f * (i - 1)), Quaternion.Euler(0f, 90f, 0f));
            }
            InfractionObjects.TestlandGround();
            SceneEnvironment.BuildSceneryObjects();
            BusStops.Build();
            SceneServices.SceneryPivots();
            PerceptionCullingTools.SceneryObjects();
        }

        // The product's camera settings (a VehicleCameraSettings asset): the main logic camera, one environment camera
        // on the main screen; the replay's cameras alike.
        private static VehicleCameraSettings CameraSettings()
        {
            // The settings are built in memory with CreateInstance on each call, not loaded from
            // an asset, so each scene build gets its own copy.
            var settings = ScriptableObject.CreateInstance<VehicleCameraSettings>();
            var main = ScriptableObject.CreateInstance<LogicCameraSetting>();
            main.CameraType = LOGIC_CAMERAS.MAIN;
            // Main has exactly one layer, the environment layer, on the main screen position.
            main.Layers = new[] { new LogicCameraLayer { LayerType = LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT, ScreenPosition = ScreenConfiguration.ScreenPosition.Main } };
            settings.CameraSettings.Add(main);
            // The replay's (AWSReplayCameraService): the PI and PO cameras and their settings on the driving pivot.
            foreach (var type in new[] { LOGIC_CAMERAS.PI, LOGIC_CAMERAS.PO, LOGIC_CAMERAS.PI_DRIVING_REPLAY, LOGIC_CAMERAS.PO_DRIVING_REPLAY })
            {
                var replay = ScriptableObject.CreateInstance<LogicCameraSetting>();
                replay.CameraType = type;
                // Arrays are references, so each replay setting shares main's Layers array itself.
                // Editing an element shows in all five settings, while reassigning main.Layers
                // later leaves the replays on the old array.
                replay.Layers = main.Layers;
                settings.CameraSettings.Add(replay);
            }
            // This runs after the replay loop, so whatever it does to main happens after the
            // replays have taken main's layer array.
            RearGearCamera.AddLayer(main);
            // At this point settings.CameraSettings holds five entries: main followed by the four
            // replay cameras.
            SceneServices.Cameras(settings);
            return settings;
        }

        // The frame rate service with its FPS counter and its (default) setting.
        private static GameObject FrameRateServicePrefab()
        {
            // Prefab creates the object with the service, and GetComponent fetches that same
            // component back so its fields can be filled.
            var prefab = TellaDorHost.Prefab<TellaDor.Services.FrameRateService.FrameRateService>("FrameRateService");
            var service = prefab.GetComponent<TellaDor.Services.FrameRateService.FrameRateService>();
            // The FPS counter is a second component on the same prefab object, so the service's
            // reference points to a sibling, not to another object.
            service.FpsCounter = prefab.AddComponent<TellaDor.Services.FrameRateService.FPSCounter>();
            // A fresh FrameRateSetting with no values set, so the service sees the type's
            // defaults.
            service.FrameRateSetting = ScriptableObject.CreateInstance<TellaDor.Services.FrameRateService.FrameRateSetting>();
            return prefab;
        }

        /// <summary>
        /// Builds the scene's one SceneContext object: each installer is added as a component, its
        /// prefab fields are filled, and the installers are then listed in the context. Feature
        /// classes follow with their own settings, installers and FSMs. In Training Manager mode
        /// the build stops before routes, sensors and the simulation FSM.
        /// </summary>
        private static void Build()
        {
            var contextObject = new GameObject("SceneContext");
            // A Zenject SceneContext runs the MonoInstallers in its Installers list, so a
            // component added here is not installed until it is listed further down.
            var context = contextObject.AddComponent<SceneContext>();

            var simulation = contextObject.AddComponent<SimulationSceneInstaller>();
            simulation.settings = new SimulationSceneInstaller.Settings();
            simulation.spawnService = TellaDorHost.Prefab<GameObjectCreationService>("GameObjectCreationService");
            simulation.spawnPointService = TellaDorHost.Prefab<SpawnPointService>("SpawnPointService");
            simulation.vehicleService = TellaDorHost.Prefab<VehicleDynamics.VehicleService>("VehicleService");
            // The vehicle prefab is changed by VehicleVisuals right after it is created, before
            // any installer uses it.
            VehicleVisuals.VehicleService(simulation.vehicleService);
            simulation.eventHistoryLog = TellaDorHost.Prefab<EventHistoryLogger>("EventHistoryLogger");
            simulation.recorderService = TellaDorHost.Prefab<RecordService>("RecordService");
            // Resources.Load runs when the scene is built, by which time the host's Start has
            // already called ReplayObjects.Define.
            simulation.recorderService.GetComponent<RecordService>().serviceRecorder = Resources.Load<GameObject>(ReplayObjects.ServiceRecorder);
            simulation.replayService = TellaDorHost.Prefab<ReplaySceneService>("ReplaySceneService");
            simulation.specialScreenService = TellaDorHost.Prefab<SpecialScreenService>("SpecialScreenService");
            simulation.physicEnvironmentService = TellaDorHost.Prefab<PhysicEnvironmentService>("PhysicEnvironmentService");
            Vehicles.Wind(simulation.physicEnvironmentService);
            simulation.frameRateService = FrameRateServicePrefab();
            SceneServices.FrameRate(simulation.frameRateService);
            simulation.rearviewCamera = ReplayObjects.RearviewCamera();
            SceneServices.Rearviews(simulation.rearviewCamera);
            simulation.vehicleLightsController = ReplayObjects.VehicleLightsController();
            simulation.vehicleWiperManager = ReplayObjects.VehicleWiperManager();

            var scenery = contextObject.AddComponent<SceneryServiceInstaller>();
            scenery.ScenesData = ScriptableObject.CreateInstance<ScenesDataSetting>();
            // VR and non-VR use the same asset instance, so every setting written to ScenesData
            // below also applies to VR.
            scenery.ScenesDataVR = scenery.ScenesData;
            // Testland's basic settings (the defaults: where the scenery keeps the assets out of use).
            TellaDorHost.SetSerializedField(scenery.ScenesData.Setting[new ScenesDataKey(SceneryParams.TScenery.TESTLAND)], "_settings",
                new System.Collections.Generic.List<ScenerySetting> { InfractionObjects.AllowedGrounds(ScriptableObject.CreateInstance<BasicScenerySetting>()) });

            var dataBus = contextObject.AddComponent<DataBusInstaller>();
            dataBus.dataBusService = TellaDorHost.Prefab<LiveDataBusService>("DataBusService");

            var infractions = contextObject.AddComponent<InfractionInstaller>();
            infractions.settings = new InfractionInstaller.Settings
            {
                infractionServicePrefab = InfractionObjects.InfractionsPrefab(),
                algoryxInfractionServicePrefab = TellaDorHost.Prefab<Infractions>("AlgoryxInfractions").GetComponent<Infractions>(),
                emptyInfractionServicePrefab = TellaDorHost.Prefab<Infractions>("EmptyInfractions").GetComponent<Infractions>()
            };
            // All four check sets and the traffic detectors go onto the one main infraction
            // prefab. The Algoryx prefab gets only its own detectors, and the empty prefab gets
            // none.
            ProductFsms.AddInfractionChecks(infractions.settings.infractionServicePrefab.gameObject);
            ProductFsms.AddTrafficInfractionChecks(infractions.settings.infractionServicePrefab.gameObject);
            ProductFsms.AddPriorityInfractionChecks(infractions.settings.infractionServicePrefab.gameObject);
            ProductFsms.AddBusStopInfractionChecks(infractions.settings.infractionServicePrefab.gameObject);
            TrafficInfractions.AddDetectors(infractions.settings.infractionServicePrefab.gameObject);
            TrafficInfractions.AddAlgoryxDetectors(infractions.settings.algoryxInfractionServicePrefab.gameObject);
            // This must stay after every check is attached, because the installer's setting takes
            // whatever prefab MiningInfractions returns.
            infractions.settings.infractionServicePrefab = MiningInfractions.InfractionsPrefab(infractions.settings.infractionServicePrefab);

            var telemetry = contextObject.AddComponent<TelemetryInstaller>();
            telemetry.telemetryService = TellaDorHost.Prefab<TelemetryService>("TelemetryService");
            telemetry.piTelemetryService = TellaDorHost.Prefab<PITelemetryService>("PITelemetryService");

            var traffic = contextObject.AddComponent<TrafficInstaller>();
            traffic.settings = new TrafficInstaller.Settings
            {
                encapsulateColliderPrefab = TellaDorHost.Prefab<EncapsulateColliderUtility>("EncapsulateCollider").GetComponent<EncapsulateColliderUtility>(),
                PlayerFinder = TellaDorHost.Prefab<JALTALORTrafficPlayerFinder>("PlayerFinder").GetComponent<JALTALORTrafficPlayerFinder>()
            };
            // The private fields are set by reflection, and SetSerializedField throws
            // MissingFieldException if the name is not found on the installer or a base type.
            // Renaming the field therefore fails at scene build.
            TellaDorHost.SetSerializedField(traffic, "_trafficService", TellaDorHost.Prefab<TrafficService>("TrafficService"));
            TellaDorHost.SetSerializedField(traffic, "_trafficVehiclesFactory", Traffic.VehiclesFactory(TellaDorHost.Prefab<TrafficVehicleFactoryService>("TrafficVehiclesFactory")));
            // This changes the encapsulate-collider prefab after it is stored in the traffic
            // settings, so the stored reference sees the change.
            Traffic.PlayerCollider(traffic.settings.encapsulateColliderPrefab);

            var cameras = contextObject.AddComponent<AWSCameraInstaller>();
            cameras.installSettings = new AWSCameraInstaller.InstallSettings();
            // Each scene build gets newly created camera settings from CameraSettings.
            cameras.cameraSettings = CameraSettings();
            cameras.cameraService = TellaDorHost.Prefab<AWSCameraService>("AWSCameraService");
            cameras.piCameraService = TellaDorHost.Prefab<AWSPIPOCameraService>("AWSPIPOCameraService");
            cameras.miniMapService = InstructorStation.MiniMapServicePrefab();
            SceneServices.MinimapRelocation(cameras.miniMapService);
            cameras.replayCameraService = TellaDorHost.Prefab<AWSReplayCameraService>("AWSReplayCameraService");
            cameras.logicCameraTemplate = TellaDorHost.Prefab<LogicCamera>("LogicCamera");
            cameras.environmentCameraTemplate = TellaDorHost.Prefab<Camera>("EnvironmentCamera");
            // The environment camera template is changed by two helpers before any camera is made
            // from it.
            SceneServices.DriverViewEffects(cameras.environmentCameraTemplate);
            PerceptionCullingTools.Camera(cameras.environmentCameraTemplate);
            cameras.globalCameraTemplate = TellaDorHost.Prefab<Camera>("GlobalCamera");
            cameras.passengerCameraTemplate = TellaDorHost.Prefab<Camera>("PassengerCamera");
            // A 512×512 texture with a 24-bit depth buffer, created anew on each build of this
            // scene.
            cameras.passengerCamTexture = new RenderTexture(512, 512, 24);

            var environment = contextObject.AddComponent<TellaDor.Services.EnvironmentService.EnvironmentInstaller>();
            environment.settings = new TellaDor.Services.EnvironmentService.EnvironmentInstaller.Settings();
            environment.environmentService = TellaDorHost.Prefab<TellaDor.Services.EnvironmentService.EnvironmentService>("EnvironmentService");

            var vegetation = contextObject.AddComponent<VegetationInstaller>();
            TellaDorHost.SetSerializedField(vegetation, "_vegetationServicePrefab", TellaDorHost.Prefab<VegetationService>("VegetationService"));

            var statistics = contextObject.AddComponent<StatisticInstaller>();
            statistics.StatisticServicePrefab = TellaDorHost.Prefab<StatisticsService>("StatisticsService");

            // Only the installers in this list are run by the SceneContext. BusStops then adds its
            // own installer to the same context.
            context.Installers.AddRange(new MonoInstaller[] { simulation, scenery, dataBus, infractions, telemetry, traffic, cameras, environment, vegetation, statistics });
            BusStops.AddInstaller(contextObject, context);

            // The sky of the scene (Enviro's manager, the Lite version).
            new GameObject("EnviroSkyMgr").AddComponent<EnviroSkyMgr>().currentEnviroSkyVersion = EnviroSkyMgr.EnviroSkyVersion.LW;
            // The environment's settings of Testland, the sky's weather, the environment events and the instructor's proxies.
            SceneEnvironment.Build(contextObject, context, environment, scenery.ScenesData);
            // Each feature writes its settings into the same ScenesData asset that the scenery
            // installer holds, after SceneEnvironment.Build has set the environment's settings.
            ExerciseChecks.SceneSettings(scenery.ScenesData);
            Traffic.SceneSettings(scenery.ScenesData);
            LogSim.SceneSettings(scenery.ScenesData);
            Mining.SceneSettings(scenery.ScenesData);
            // Mining adds its installer after its scene settings have been written.
            Mining.AddInstaller(contextObject, context);
            PerceptionCullingTools.SimulationScene();

            // The Training Manager's editor scene: its installers, and no exercise session (TrainingManager.cs).
            if (JALTALORMonoInstaller.SimMode.IsTrainingManagerMode())
            {
                // Training Manager mode gets its own installers and then returns, so no routes,
                // vehicle sensors, loading FSM or simulation FSM are set up.
                TrainingManagerEditor.AddInstallers(contextObject, context);
                return;
            }

            Routes.AddFreeRoutesInstaller(contextObject, context);
            ProductFsms.SetVehicleSensors();
            // The loading FSM is set up before the mode's simulation FSM, in both instructor mode
            // and the default mode.
            ProductFsms.LoadingFsm();
            if (JALTALORMonoInstaller.SimMode.IsInstructorMode())
            {
                // Instructor mode gets the instructor's simulation FSM; any other mode that
                // reaches this point gets SimulationFsm.
                ProductFsms.InstructorSimulationFsm();
            }
            else
            {
                ProductFsms.SimulationFsm();
            }
        }
    }
}
