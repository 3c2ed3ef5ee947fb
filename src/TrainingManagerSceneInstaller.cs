/*
 * Zenject installer for the training-manager editing scene that binds nothing unless SimMode
 * reports training-manager mode. From one inspector prefab it binds the editor scene service under
 * two interfaces. It binds the runtime menu and dialog from prefab resources by name, and the
 * input-to-entities manager and item panel from inspector prefabs. It also adds two route
 * factories told apart by ID, plus five camera signals.
 */
using RouteCreator;
using UnityEngine;
using Zenject;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using TrainingManager.Signals;
using TellaDor.Services;

/// <summary>
/// TrainingManager scene installer
/// </summary>
public class TrainingManagerSceneInstaller : JALTALORMonoInstaller
{
    [SerializeField]
    private GameObject _trainingManagerServicePrefab;
    [SerializeField]
    private GameObject _trainingManagerInputToEntitiesPrefab;
    [SerializeField]
    private GameObject _createOnScenePanel;

    [SerializeField]
    private RouteCreatorManager userVehicleRoutePrefab;
    [SerializeField]
    private RouteCreatorManager trafficRoutePrefab;

    public override void InstallBindings()
    {
        if (!SimMode.IsTrainingManagerMode())
        {
            return;
        }

        Container.Bind<ITrainingManagerEditorSceneService>().To<TrainingManagerEditorSceneService>().FromPrefab(_trainingManagerServicePrefab).AsSingle();
        Container.Bind<ISceneService>().To<TrainingManagerEditorSceneService>().FromPrefab(_trainingManagerServicePrefab).AsSingle();

        Container.Bind<TMRuntimeMenu>().To<TMRuntimeMenu>().FromPrefabResource("TMRuntimeMenu").AsSingle();
        Container.Bind<TMRuntimeDialog>().To<TMRuntimeDialog>().FromPrefabResource("TMRuntimeDialog").AsSingle();

        // Listing IInitializable as well lets Zenject call the manager's Initialize once the
        // container is built.
        Container.Bind(typeof(TMInputToEntitiesManager), typeof(IInitializable)).FromPrefab(_trainingManagerInputToEntitiesPrefab).AsSingle();
        Container.Bind<AddItemController>().FromPrefab(_createOnScenePanel).AsSingle();
        
        InstallRoute();

        // Signals
        Container.BindSignal<CameraOrthoModeSignal>();
        Container.BindSignal<Camera2DModeSignal>();
        Container.BindSignal<Camera3DModeSignal>();
        Container.BindSignal<CameraSliderZoom>();
        Container.BindSignal<CameraEnableMovement>();
    }

    private void InstallRoute()
    {
        // Consumers choose a factory by ID: "userVehicle" builds from userVehicleRoutePrefab, and
        // "traffic" builds from trafficRoutePrefab.
        Container.BindFactory<RouteCreatorManager, RouteCreatorManager.Factory>().WithId("userVehicle").FromPrefab(userVehicleRoutePrefab);
        Container.BindFactory<RouteCreatorManager, RouteCreatorManager.Factory>().WithId("traffic").FromPrefab(trafficRoutePrefab);
    }
}
