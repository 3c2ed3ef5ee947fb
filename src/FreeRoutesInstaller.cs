/*
 * Sets up the free-route dependency bindings and builds the catalogue of characters a route can
 * carry. InstallBindings chooses bindings by simulator mode. Training Manager mode gets the editor
 * manager, the line renderer, route and canvas factories, and the route defaults. Every other mode
 * except instructor gets a runtime manager prefab, and every mode gets a node factory. Start later
 * fills characterOptions on the same injected FreeRouteSettings instance that
 * FreeRoutesSettingsInstaller binds.
 */
using RouteCreator;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class FreeRoutesInstaller : SMKMonoInstaller
{
    #region Internal Data Structures
    [Serializable]
    public class FreeRouteSettings
    {
        [Header("Prefabs")]
        public GameObject freeRouteLineRenderer;
        public GameObject freeRouteNodePrefab;
        public GameObject freeRoutesRuntimeManager;
        public GameObject editFreeRoutesCanvas;

        [Header("Entities")]
        public TrafficVehicleFactoryService vehicleEntities;
        public List<GameObject> pedestrianEntities;
        public GameObject ball;
        public GameObject child;
        public GameObject wheelChair;

        [Header("LogSimEntities")]
        public GameObject forkliftToyota;
        public GameObject forkLiftStill;
        public GameObject logsimPedestrian1;
        public GameObject logsimPedestrian2;

        [Header("Route default settings on route creation")]
        public RouteDefaultSettings routeDefaultSettings;
        [Header("Node default settings on node creation")]
        public NodeDefaultSettings nodeDefaultSettings;
        [Header("Node UI settings")]
        public NodeUISettings nodeUISettings;

        /// <summary>
        /// Filled at runtime by fillRouteCharacterOptions; each value pairs an asset or prefab name
        /// with its RouteCreator.AssetType.
        /// </summary>
        [HideInInspector]
        public Dictionary<string, Tuple<string, RouteCreator.AssetType>> characterOptions;
    }
    #endregion
    #region Properties
    [Inject] FreeRouteSettings _settings;
    [Inject] IContextService _context;
    #endregion
    #region Methods
    /// <summary>
    /// Rebuilds characterOptions from scratch, discarding any earlier map. Road vehicles, road
    /// pedestrians, ball, child and wheelchair are added only when isLogSim is false. Forklifts and
    /// LogSim pedestrians are added in either mode whenever their prefab is set. Dictionary.Add
    /// throws on a repeated key, so every key must be distinct.
    /// </summary>
    private void fillRouteCharacterOptions(bool isLogSim)
    {
		if(ObjectUtil.IsNotNull(_settings)) {
			_settings.characterOptions = new Dictionary<string, Tuple<string, AssetType>>();
			int pedestrianOptionsCounter;
			
			if(!isLogSim) {
				// Pedestrian, exclusive bicycle, Dumper and Mixta3CX collections are skipped; any
				// other collection with an id and a bundle asset name becomes a vehicle entry
				// keyed by its id text.
				foreach(TrafficVehiclePieceCollection vehicleCollection in _settings.vehicleEntities.trafficVehicles) {
					bool isPedestrian = vehicleCollection.Id == VehicleFactory.TrafficVehicleInfo.Id.Pedestrian;
					bool isBicycle = vehicleCollection.Id == VehicleFactory.TrafficVehicleInfo.Id.BicycleExclusive;
					bool isTankOrDumper = vehicleCollection.Id == VehicleFactory.TrafficVehicleInfo.Id.Dumper || vehicleCollection.Id == VehicleFactory.TrafficVehicleInfo.Id.Mixta3CX;
					if(ObjectUtil.IsNotNull(vehicleCollection.Id) && ObjectUtil.IsNotNull(vehicleCollection.Model3DPrefab.assetNameInBundle)) {
						if(!isPedestrian && !isBicycle && !isTankOrDumper)
							_settings.characterOptions.Add(vehicleCollection.Id.ToString(), new Tuple<string, RouteCreator.AssetType>(vehicleCollection.Model3DPrefab.assetNameInBundle, AssetType.vehicle));
					} else
						Debug.LogError("Missing info in the TrafficVehicleFactoryService free route settings");
				}
			}

			// All pedestrian keys share one counter. With three road pedestrian prefabs the keys
			// are Pedestrian0 to Pedestrian2, and the LogSim pedestrians continue at Pedestrian3
			// and Pedestrian4. In LogSim mode the counter stays at 0, so they become Pedestrian0
			// and Pedestrian1.
			pedestrianOptionsCounter = 0;

			if(!isLogSim) {
				foreach(GameObject gameObject in _settings.pedestrianEntities) {
				  if(ObjectUtil.IsNotNull(gameObject)) {
					  _settings.characterOptions.Add("Pedestrian" + pedestrianOptionsCounter, new Tuple<string, RouteCreator.AssetType>(gameObject.name, AssetType.pedrestrian));
				  } else
					  Debug.LogError("Missing info in the SMKTrafficPedestrianGraphicsDescriptor free route settings");
				  // Incremented even for a null entry, so each road pedestrian key number matches
				  // the prefab's index in pedestrianEntities.
				  pedestrianOptionsCounter++;
			  }
			}

			if(ObjectUtil.IsNotNull(_settings.ball) && !isLogSim) {
                _settings.characterOptions.Add("Ball", new Tuple<string, RouteCreator.AssetType>(_settings.ball.name, AssetType.ball));
            }

			if(!isLogSim) {
				_settings.characterOptions.Add("Child", new Tuple<string, RouteCreator.AssetType>(_settings.child.name, AssetType.pedrestrian));
                _settings.characterOptions.Add("WheelChair", new Tuple<string, RouteCreator.AssetType>(_settings.wheelChair.name, AssetType.pedrestrian));
            }

            if(ObjectUtil.IsNotNull(_settings.forkliftToyota)) {
                _settings.characterOptions.Add("Toyota8FG", new Tuple<string, RouteCreator.AssetType>(_settings.forkliftToyota.name, AssetType.logsimVehicle));
            }

            if(ObjectUtil.IsNotNull(_settings.forkLiftStill)) {
                _settings.characterOptions.Add("StillFMX20", new Tuple<string, RouteCreator.AssetType>(_settings.forkLiftStill.name, AssetType.logsimVehicle));
            }

            if(ObjectUtil.IsNotNull(_settings.logsimPedestrian1)) {
                _settings.characterOptions.Add("Pedestrian" + pedestrianOptionsCounter, new Tuple<string, RouteCreator.AssetType>(_settings.logsimPedestrian1.name, AssetType.pedrestrian));
                pedestrianOptionsCounter++;
            }

            if(ObjectUtil.IsNotNull(_settings.logsimPedestrian2)) {
                _settings.characterOptions.Add("Pedestrian" + pedestrianOptionsCounter, new Tuple<string, RouteCreator.AssetType>(_settings.logsimPedestrian2.name, AssetType.pedrestrian));
                pedestrianOptionsCounter++;
            }
        } else
			Debug.LogError("Installers settings cannot be null. Check for previous errors in the installer chain that can lead to this error.");
    }

    /// <summary>
    /// True only when the Training Manager base product, or in simulation mode the product root,
    /// equals LOGSIM ignoring case; any other mode gives false.
    /// </summary>
    bool IsLogSim()
    {
        bool isLogSim = false;

        if (SimMode.IsTrainingManagerMode())
        {
            isLogSim = Configuration.TMBaseProduct.Equals("LOGSIM", StringComparison.InvariantCultureIgnoreCase);
        }
        else if(SimMode.IsSimulationMode())
        {
            isLogSim = Configuration.ProductModel.ProductRoot.Equals("LOGSIM", StringComparison.InvariantCultureIgnoreCase);
        }

        return isLogSim;
    }
    #endregion

    public override void Start()
	{
		base.Start();

        // Read as a bool flag: in simulation mode the options are built only when it is true,
        // while Training Manager mode builds them regardless.
        bool isFreeRoute = _context.GetVariableValue<bool>("ExerciseType");
        if(SimMode.IsTrainingManagerMode() || (SimMode.IsSimulationMode() && isFreeRoute)) {
            fillRouteCharacterOptions(IsLogSim());
		}
	}

	public override void InstallBindings()
	{
		if(SimMode.IsTrainingManagerMode()) {
			// Created eagerly from a Resources prefab as one instance bound to all its interfaces.
			Container.BindAllInterfacesAndSelf<TrainingManagerEditorFreeRouteManager>().To<TrainingManagerEditorFreeRouteManager>().FromPrefabResource("Prefabs/tm_freeRouteManager").AsSingle().NonLazy();
			Container.BindFactory<FreeRouteLineRenderer, FreeRouteLineRenderer.FreeRouteLineRendererFactory>().FromPrefab(_settings.freeRouteLineRenderer).UnderTransformGroup("FreeRouteLineRenderers");
			Container.BindFactory<Vector3, FreeRouteController, FreeRouteController.FreeRouteFactory>();
            Container.BindFactory<EditFreeRoutesCanvas, EditFreeRoutesCanvas.EditFreeRouteCanvasFactory>().FromPrefab(_settings.editFreeRoutesCanvas);

            // RouteDefaultSettings is a plain serialized object, so its [Inject] configuration
            // field is filled only by this explicit Container.Inject call.
            Container.BindInstance<RouteDefaultSettings>(_settings.routeDefaultSettings);
            Container.Inject(_settings.routeDefaultSettings);
        } else if(!SimMode.IsInstructorMode()) {
			Container.Bind<FreeRouteRuntimeManager>().FromPrefab(_settings.freeRoutesRuntimeManager).AsSingle().NonLazy();
		}
        // Bound outside both branches, so nodes can be created in every mode, instructor included.
        Container.BindFactory<Vector3, int, int, FreeRouteNode, FreeRouteNode.NodeFactory>().FromPrefab(_settings.freeRouteNodePrefab).UnderTransformGroup("FreeRouteNodes");
	}
}
