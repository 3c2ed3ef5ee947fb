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
    public static class SimulationScene
    {
        public const string Name = "SimulationScene";

        // The scene under its name, and the Resources prefabs that its installers load.
        public static void Define()
        {
            TellaDorHost.AddPrefabResource<OrchestratorFromList>("Orchestrator");
            TellaDorHost.AddPrefabResource<Core.CullingSystem.CullingManager>("CullingManager");
            TellaDorHost.AddPrefabResource<TrainingManagerSceneService>("Prefabs/TrainingManagerRuntimeService");
            UnityHost.AddScene(Name, Build);
        }

        private static void Build()
        {
            var contextObject = new GameObject("SceneContext");
            var context = contextObject.AddComponent<SceneContext>();

            var simulation = contextObject.AddComponent<SimulationSceneInstaller>();
            simulation.settings = new SimulationSceneInstaller.Settings();
            simulation.spawnService = TellaDorHost.Prefab<GameObjectCreationService>("GameObjectCreationService");
            simulation.spawnPointService = TellaDorHost.Prefab<SpawnPointService>("SpawnPointService");
            simulation.eventHistoryLog = TellaDorHost.Prefab<EventHistoryLogger>("EventHistoryLogger");
            simulation.recorderService = TellaDorHost.Prefab<RecordService>("RecordService");
            simulation.replayService = TellaDorHost.Prefab<ReplaySceneService>("ReplaySceneService");
            simulation.specialScreenService = TellaDorHost.Prefab<SpecialScreenService>("SpecialScreenService");
            simulation.physicEnvironmentService = TellaDorHost.Prefab<PhysicEnvironmentService>("PhysicEnvironmentService");
            simulation.frameRateService = TellaDorHost.Prefab<TellaDor.Services.FrameRateService.FrameRateService>("FrameRateService");

            var scenery = contextObject.AddComponent<SceneryServiceInstaller>();
            scenery.ScenesData = ScriptableObject.CreateInstance<ScenesDataSetting>();
            scenery.ScenesDataVR = scenery.ScenesData;

            var dataBus = contextObject.AddComponent<DataBusInstaller>();
            dataBus.dataBusService = TellaDorHost.Prefab<LiveDataBusService>("DataBusService");

            var infractions = contextObject.AddComponent<InfractionInstaller>();
            infractions.settings = new InfractionInstaller.Settings
            {
                infractionServicePrefab = TellaDorHost.Prefab<Infractions>("Infractions").GetComponent<Infractions>(),
                algoryxInfractionServicePrefab = TellaDorHost.Prefab<Infractions>("AlgoryxInfractions").GetComponent<Infractions>(),
                emptyInfractionServicePrefab = TellaDorHost.Prefab<Infractions>("EmptyInfractions").GetComponent<Infractions>()
            };

            var telemetry = contextObject.AddComponent<TelemetryInstaller>();
            telemetry.telemetryService = TellaDorHost.Prefab<TelemetryService>("TelemetryService");
            telemetry.piTelemetryService = TellaDorHost.Prefab<PITelemetryService>("PITelemetryService");

            var traffic = contextObject.AddComponent<TrafficInstaller>();
            traffic.settings = new TrafficInstaller.Settings
            {
                encapsulateColliderPrefab = TellaDorHost.Prefab<EncapsulateColliderUtility>("EncapsulateCollider").GetComponent<EncapsulateColliderUtility>(),
                PlayerFinder = TellaDorHost.Prefab<JALTALORTrafficPlayerFinder>("PlayerFinder").GetComponent<JALTALORTrafficPlayerFinder>()
            };
            TellaDorHost.SetSerializedField(traffic, "_trafficService", TellaDorHost.Prefab<TrafficService>("TrafficService"));
            TellaDorHost.SetSerializedField(traffic, "_trafficVehiclesFactory", TellaDorHost.Prefab<TrafficVehicleFactoryService>("TrafficVehiclesFactory"));

            var cameras = contextObject.AddComponent<AWSCameraInstaller>();
            cameras.installSettings = new AWSCameraInstaller.InstallSettings();
            cameras.cameraSettings = ScriptableObject.CreateInstance<VehicleCameraSettings>();
            cameras.cameraService = TellaDorHost.Prefab<AWSCameraService>("AWSCameraService");
            cameras.piCameraService = TellaDorHost.Prefab<AWSPIPOCameraService>("AWSPIPOCameraService");
            cameras.replayCameraService = TellaDorHost.Prefab<AWSReplayCameraService>("AWSReplayCameraService");
            cameras.logicCameraTemplate = UnityHost.CreatePrefab("LogicCamera");
            cameras.environmentCameraTemplate = UnityHost.CreatePrefab("EnvironmentCamera");
            cameras.globalCameraTemplate = UnityHost.CreatePrefab("GlobalCamera");
            cameras.passengerCameraTemplate = UnityHost.CreatePrefab("PassengerCamera");

            var environment = contextObject.AddComponent<TellaDor.Services.EnvironmentService.EnvironmentInstaller>();
            environment.settings = new TellaDor.Services.EnvironmentService.EnvironmentInstaller.Settings();

            var vegetation = contextObject.AddComponent<VegetationInstaller>();
            TellaDorHost.SetSerializedField(vegetation, "_vegetationServicePrefab", TellaDorHost.Prefab<VegetationService>("VegetationService"));

            var statistics = contextObject.AddComponent<StatisticInstaller>();
            statistics.StatisticServicePrefab = TellaDorHost.Prefab<StatisticsService>("StatisticsService");

            context.Installers.AddRange(new MonoInstaller[] { simulation, scenery, dataBus, infractions, telemetry, traffic, cameras, environment, vegetation, statistics });

            ProductFsms.SimulationFsm();
        }
    }
}
