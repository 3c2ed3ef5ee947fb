/*
 * Holds the default ordered lists of service interface types, one per startup phase and simulator
 * mode. SimulationSceneInstaller picks one scene list by mode and uses it when the product model
 * offers no list of its own. It passes that list to the services loader under the id
 * "initializationOrder", so a type's position in a list is its place in that order.
 * SceneInitializationOrder also seeds the inspector debug list. The fields are readonly references
 * to mutable List objects, so an edit made through any reference is seen by every later reader.
 */
using TellaDor.Services;
using TellaDor.Services.Audio;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.HardwareService;
using TellaDor.Services.Infraction;
using TellaDor.Services.Locutions;
using TellaDor.Services.ProductService;
using TellaDor.Services.SceneryService;
using TellaDor.Services.Telemetry;
using TellaDor.Services.TrainingManager;
using TellaDor.Services.VR;
using System;
using System.Collections.Generic;
using VehicleDynamics;
using VehicleFactory;

public static class ServicesInitializationList
{

    /// <summary>
    /// Full global order of 23 types, starting with the hardware and product services; context,
    /// vehicle database and telemetry come after input, output and the network services.
    /// </summary>
    public static readonly List<Type> GlobalInitializationOrder = new List<Type>()
    {
        typeof( IHardwareService ),
        typeof( IProductService ),
        typeof( IGlobalCameraService ),
        typeof( IGUIService ),
        typeof( IBundleService ),
        typeof( IRegistryService ),
        typeof( ILocalizationService ),
        typeof( ISimFleetService ),
        typeof( ICoroutineService ),
        typeof( IInputService ),
        typeof( IOutputService ),
        typeof( INetworkService ),
        typeof( INetworkMessageService ),
        typeof( IInteropService ),
        typeof( IContextService ),
        typeof( IFingerprintService ),
        typeof( IGlobalLocutionService ),
        typeof( IGlobalAudioService ),
        typeof( IVehicleDatabaseService ),
        typeof( IRemoteFileService ),
        typeof( IGlobalTelemetryService ),
        typeof( IGlobalVRService ),
        typeof( ITrainingManagerGlobalService )
    };

    /// <summary>
    /// Seven-type global order for replay: a subset of the full list, rearranged so that
    /// localization, input, bundle and GUI come before context and the vehicle database.
    /// </summary>
    public static readonly List<Type> GlobalReplayInitializationOrder = new List<Type>()
    {
        typeof( ILocalizationService ),
        typeof( IInputService ),
        typeof( IBundleService ),
        typeof( IGUIService ),
        typeof( IContextService ),
        typeof( IVehicleDatabaseService ),
        typeof( IGlobalTelemetryService ),
    };

    /// <summary>
    /// Default scene order of 27 types, used for simulation and for any mode the installer does not
    /// match earlier. Vehicle configuration parsing, the factory, the vehicle service and the
    /// spawner appear in that sequence, after scenery, data bus, object creation, physics and spawn
    /// points.
    /// </summary>
    public static readonly List<Type> SceneInitializationOrder = new List<Type>()
    {
        typeof( ISceneryService ),
        typeof( ISceneGUIService ),
        typeof( IDataBusService ),
        typeof( IVehicleConfigurationParserService ),
        typeof( IGameObjectCreationService ),
        typeof( IPhysicEnvironmentService ),
        typeof( ISpawnPointService ),
        typeof( IVehicleFactoryService ),
        typeof( IVehicleService ),
        typeof( IVehicleSpawnerService ),
        typeof( ICullingService ),
        typeof( IRearviewService ),
        typeof( IFrameRateService ),
        typeof( IInfractionService ),
        typeof( ITelemetryService ),
        typeof( ITrafficVehicleFactoryService ),
        typeof( ITrafficService ),
        typeof( ISceneAudioService ),
        typeof( IAWSCameraService ),
        typeof( IEnvironmentService ),
        typeof( IRecordService ),
        typeof( IStatisticService ),
        typeof( ISceneVRService ),
        typeof( ITrainingManagerSceneService ),
        typeof( IVegetationService ),
        typeof( ISpecialScreenService ),
        typeof( IDriverTargetService )
    };

    /// <summary>
    /// Ten-type global order for training-manager mode; it ends with the editor global service
    /// rather than the training-manager global service used in the full list.
    /// </summary>
    public static readonly List<Type> GlobalTrainingManagerInitializationOrder = new List<Type>()
    {
        typeof( IGlobalCameraService ),
        typeof( ILocalizationService ),
        typeof( IInputService ),
        typeof( IBundleService ),
        typeof( IGUIService ),
        typeof( IContextService ),
        typeof( IVehicleDatabaseService ),
        typeof( IGlobalTelemetryService ),
        typeof( ICoroutineService ),
        typeof( ITrainingManagerEditorGlobalService )
    };

    /// <summary>
    /// Scene order of 18 types used in instructor mode. Among other changes it drops audio,
    /// rearview, frame rate, recording and statistics, adds the minimap, and uses
    /// IAWSPIPOCameraService in place of IAWSCameraService.
    /// </summary>
    public static readonly List<Type> NetworkSceneInitializationOrder = new List<Type>()
    {
        typeof( ISceneryService ),
        typeof( ISceneGUIService ),
        typeof( IDataBusService ),
        typeof( IVehicleConfigurationParserService ),
        typeof( IGameObjectCreationService ),
        typeof( IPhysicEnvironmentService ),
        typeof( ISpawnPointService ),
        typeof( IVehicleFactoryService ),
        typeof( IVehicleService ),
        typeof( IVehicleSpawnerService ),       
        typeof( IInfractionService ),
        typeof( IMiniMapService ),
        typeof( ITrafficService ),
        typeof( ICullingService ),
        typeof( IAWSPIPOCameraService ),
        typeof( IEnvironmentService ),
        typeof( ITelemetryService ),
        typeof( IVegetationService )
    };

    /// <summary>
    /// Scene order of 12 types for replay mode: it has no data bus, spawning or physics services,
    /// and the replay scene service sits after traffic and before rearview.
    /// </summary>
    public static readonly List<Type> ReplaySceneInitializationOrder = new List<Type>()
    {
        typeof( ISceneryService ),
        typeof( ISceneGUIService ),
        typeof( IGameObjectCreationService ),
        typeof( IVehicleService ),
        typeof( ITrafficService ),        
        typeof( ISceneReplayService ),
        typeof( IRearviewService ),
        typeof( ICullingService ),
        typeof( IAWSPIPOCameraService ),
        typeof( IEnvironmentService ),
        typeof( ITelemetryService ),
        typeof( IVegetationService )
    };

    /// <summary>
    /// Scene order of 10 types for training-manager mode, with the editor scene service just before
    /// vegetation; every scene list in this class starts with ISceneryService.
    /// </summary>
    public static readonly List<Type> TrainingManagerInitializationOrder = new List<Type>()
    {
         typeof( ISceneryService ),
         typeof( IVehicleConfigurationParserService ),
         typeof( IGameObjectCreationService ),
         typeof( IPhysicEnvironmentService ),
         typeof( ISpawnPointService ),
         typeof( ICullingService ),
         typeof( IAWSCameraService ),
         typeof( IEnvironmentService ),
         typeof( ITrainingManagerEditorSceneService ),
         typeof( IVegetationService )
    };
}
