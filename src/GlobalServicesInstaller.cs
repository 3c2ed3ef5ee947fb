/*
 * Registers the shared global services. It first binds the service initialization order list for
 * the current mode, visible only to GlobalOrchestratorFromList under the id
 * "globalInitializationOrder". Then it binds error handling, fleet, fingerprint, interop,
 * coroutine, context, audio, hardware, telemetry, camera, VR, product and vehicle database
 * services, many of them also as IGlobalService. Several are created from the prefab fields
 * assigned in the inspector. Asset loading is installed last.
 */
using TellaDor;
using TellaDor.Exceptions;
using TellaDor.Factories;
using TellaDor.Services;
using TellaDor.Services.Audio;
using TellaDor.Services.HardwareService;
using TellaDor.Services.ProductService;
using TellaDor.Services.Telemetry;
using TellaDor.Services.VR;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class GlobalServicesInstaller : JALTALORMonoInstaller
{
    public GameObject inputSystem;
    public GameObject coroutineService;
    public GameObject productService;
    public GameObject assetBundleService;
    public GameObject assetProjectService;
    public GameObject globalAudioService;
    public GameObject globalCameraService;
    public GameObject vehicleDatabaseService;
    public LoadFromSource loadAssetsFrom = LoadFromSource.Bundle;

    public override void InstallBindings()
    {
        Debug.Log("Global Services Installer  Installing GlobalPriorityInstaller");

        // The three conditions cover every mode: Training Manager, then neither Replay nor
        // Training Manager, then Replay, so exactly one order list is bound.
        if (JALTALORMonoInstaller.SimMode.IsTrainingManagerMode())
        {
            Container.BindInstance(ServicesInitializationList.GlobalTrainingManagerInitializationOrder)
            .WithId("globalInitializationOrder")
            .WhenInjectedInto<GlobalOrchestratorFromList>();

        }
        else if (!JALTALORMonoInstaller.SimMode.IsReplayMode() && !JALTALORMonoInstaller.SimMode.IsTrainingManagerMode())
        {
            // Normal simulation and instructor modes get the standard order list.
            Container.BindInstance(ServicesInitializationList.GlobalInitializationOrder)
            .WithId("globalInitializationOrder")
            .WhenInjectedInto<GlobalOrchestratorFromList>();
        }
        else if(JALTALORMonoInstaller.SimMode.IsReplayMode())
        {
            // Replay mode gets its own order list.
            Container.BindInstance(ServicesInitializationList.GlobalReplayInitializationOrder)
            .WithId("globalInitializationOrder")
            .WhenInjectedInto<GlobalOrchestratorFromList>();
        }

        Container.Bind<ErrorResolver>().AsSingle();
        Container.Bind<IErrorHandler>().To<ErrorHandler>().AsSingle();

        Container.BindAllInterfaces<SimFleetService>().To<SimFleetService>().AsSingle();
        Container.BindAllInterfaces<NitgenFingerprintService>().To<NitgenFingerprintService>().AsSingle();
        Container.BindAllInterfaces<LegacyProInteropService>().To<LegacyProInteropService>().AsSingle();
        Container.BindAllInterfaces<CoroutineService>().To<CoroutineService>().FromPrefab(coroutineService).AsSingle();
        Container.BindAllInterfaces<ContextService>().To<ContextService>().AsSingle();
        Container.BindAllInterfaces<GlobalAudioService>().To<GlobalAudioService>().FromPrefab(globalAudioService).AsSingle();
        Container.Bind<IHardwareService>().To<HardwareService>().AsSingle();
        Container.Bind<IGlobalService>().To<HardwareService>().AsSingle();
        Container.Bind<IGlobalTelemetryService>().To<GlobalTelemetryService>().AsSingle();
        Container.Bind<IGlobalService>().To<GlobalTelemetryService>().AsSingle();
        Container.Bind<IGlobalCameraService>().To<GlobalCameraService>().FromPrefab(globalCameraService).AsSingle();
        Container.Bind<IGlobalService>().To<GlobalCameraService>().FromPrefab(globalCameraService).AsSingle();
        // A GameObject identified by "TrackedDevices" is created from a prefab loaded from
        // Resources under "TrackedDevicesRoot".
        Container.Bind<GameObject>().WithId("TrackedDevices")
            .FromPrefab(Resources.Load<GameObject>("TrackedDevicesRoot")).AsSingle();
        Container.Bind<IGlobalVRService>().To<GlobalVRService>().AsSingle();
        Container.Bind<IGlobalService>().To<GlobalVRService>().AsSingle();
        Container.Bind<IProductService>().To<ProductService>().FromPrefab(productService).AsSingle();
        Container.Bind<IGlobalService>().To<ProductService>().FromPrefab(productService).AsSingle();
        Container.BindAllInterfaces<VehicleDatabaseService>().To<VehicleDatabaseService>().FromPrefab(vehicleDatabaseService).AsSingle();
        InstallAssetLoader();
    }

    private void InstallAssetLoader()
    {
        // The field is set to Bundle just before the check, so the asset bundle service is bound
        // whatever value the inspector held.
        loadAssetsFrom = LoadFromSource.Bundle;

        if (loadAssetsFrom == LoadFromSource.Bundle)
        {
            Container.BindAllInterfaces<AssetBundleService>().To<AssetBundleService>().FromPrefab(assetBundleService).AsSingle();
        }
    }

}
