/*
 * Registers the camera bindings with Zenject, except in training-manager mode, where it registers
 * nothing. It binds a factory for logic cameras along with the camera prefab templates under ids,
 * and it binds the pivot handler and camera system as singletons. The camera settings and
 * behaviour data come either from the serialized asset or from a Resources asset named by the
 * product configuration. The concrete camera service depends on the simulation mode: instructor,
 * replay, or else the Standard or Debug choice in installSettings.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

using TellaDor.Services.AWSCamera;
using System;
using TellaDor.Vehicles;

public class AWSCameraInstaller : SMKMonoInstaller
{
    /// <summary>
    /// Used only when the simulation is in neither instructor nor replay mode; it picks between the
    /// standard and debug camera services.
    /// </summary>
    public InstallSettings installSettings;
    public LogicCameraSetting[] CameraSettings;
    public VehicleCameraSettings cameraSettings;
    public AbstractCameraBehaviourData[] BehaviourData;
    
    [Serializable]
    public class InstallSettings
    {
        public enum InstallMode
        {
            Standard,
            Debug,
        }
        public InstallMode mode;
        public GameObject debugCameraService;
    }

    /// <summary>
    /// Service prefabs that the container instantiates, depending on the mode.
    /// </summary>
    public GameObject cameraService;
    public GameObject piCameraService;
    public GameObject miniMapService;
    public GameObject replayCameraService;

    [Space]
    public GameObject logicCameraTemplate;
    public GameObject environmentCameraTemplate;
    public GameObject globalCameraTemplate;
    public GameObject passengerCameraTemplate;

    [Space]
    public RenderTexture passengerCamTexture;

    public override void InstallBindings()
    {
        // In training-manager mode nothing is bound, including the camera service.
        if (SimMode.IsTrainingManagerMode())
        {
            return;
        }
        // LogicCameraFactory builds an ILogicCamera from a setting and CamParams; the logic camera
        // template is given only to that factory.
        Container.BindIFactory<LogicCameraSetting, CamParams, ILogicCamera>().FromFactory<LogicCameraFactory>();
        Container.BindInstance(logicCameraTemplate).WhenInjectedInto<IFactory<LogicCameraSetting, CamParams, ILogicCamera>>();
        // The templates are tagged with ids, so consumers must ask for them by those ids.
        Container.BindInstance(environmentCameraTemplate).WithId("environmentCameraTemplate");
        Container.BindInstance(globalCameraTemplate).WithId("globalCameraTemplate");

        Container.BindInstance(passengerCameraTemplate).WithId("passengerCameraTemplate");

        InstallCameraService();

        // PivotHandler is a singleton, and it is also bound as IDisposable so the container's
        // disposal handling includes it.
        Container.Bind<PivotHandler>().AsSingle();
        Container.Bind<IDisposable>().To<PivotHandler>().AsSingle();
        Container.Bind<IAWSCameraSystem>().To<AWSCameraSystem>().AsSingle();

        // A null or empty setting uses the serialized asset; otherwise the string is a Resources
        // path, and the loaded object is cast with "as" to VehicleCameraSettings.
        var cameraConfiguration = Configuration.ProductModel.CameraSettings;
        if (string.IsNullOrEmpty(cameraConfiguration))
        {
            Container.BindInstance(cameraSettings.CameraSettings.ToArray());
            Container.BindInstance(cameraSettings.BehaviourData.ToArray());
        }
        else
        {
            var vehicleCameraSettings = Resources.Load<ScriptableObject>(cameraConfiguration) as VehicleCameraSettings;
            Container.BindInstance(vehicleCameraSettings.CameraSettings.ToArray());
            Container.BindInstance(vehicleCameraSettings.BehaviourData.ToArray());
        }

        // This texture is bound under the id "passengerCamera", which differs from the template id
        // "passengerCameraTemplate".
        Container.BindInstance(passengerCamTexture).WithId("passengerCamera");

    }

    private void InstallCameraService()
    {
        // RaycastUnderRoof is provided only to VehicleInZoneVehicleBehaviour.
        Container.Bind<RaycastUnderRoof>().AsSingle().WhenInjectedInto<VehicleInZoneVehicleBehaviour>();

        // Instructor mode exposes the single AWSPIPOCameraService from piCameraService through
        // four interfaces and adds the mini-map; replay mode does the same with the replay prefab
        // and no mini-map.
        if (SimMode.IsInstructorMode())
        {
            Container.Bind<IAWSCameraService>().To<AWSPIPOCameraService>().FromPrefab(piCameraService).AsSingle();
            Container.Bind<IAWSPIPOCameraService>().To<AWSPIPOCameraService>().FromPrefab(piCameraService).AsSingle();
            Container.Bind<ISceneService>().To<AWSPIPOCameraService>().FromPrefab(piCameraService).AsSingle();
            Container.Bind<IDisposable>().To<AWSPIPOCameraService>().FromPrefab(piCameraService).AsSingle();
            Container.BindAllInterfaces<MiniMapService>().To<MiniMapService>().FromPrefab(miniMapService).AsSingle();
        }
        else if (SimMode.IsReplayMode())
        {
            Container.Bind<IAWSCameraService>().To<AWSReplayCameraService>().FromPrefab(replayCameraService).AsSingle();
            Container.Bind<IAWSPIPOCameraService>().To<AWSReplayCameraService>().FromPrefab(replayCameraService).AsSingle();
            Container.Bind<ISceneService>().To<AWSReplayCameraService>().FromPrefab(replayCameraService).AsSingle();
            Container.Bind<IDisposable>().To<AWSReplayCameraService>().FromPrefab(replayCameraService).AsSingle();
        }
        else 
        {
            // Debug mode binds only IAWSCameraService and ISceneService, while Standard binds
            // every interface of AWSCameraService.
            switch (installSettings.mode)
            {
                case InstallSettings.InstallMode.Standard:
                    Container.BindAllInterfaces<AWSCameraService>().To<AWSCameraService>().FromPrefab(cameraService).AsSingle();
                    break;
                case InstallSettings.InstallMode.Debug:
                    Container.Bind<IAWSCameraService>().To<DebugCameraService>().FromPrefab(installSettings.debugCameraService).AsSingle();
                    Container.Bind<ISceneService>().To<DebugCameraService>().FromPrefab(installSettings.debugCameraService).AsSingle();
                    break;
            }
        }
    }
}
