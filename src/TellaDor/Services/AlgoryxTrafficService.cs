/*
 * Sets up road traffic around the AGX-driven main vehicle when a scene starts. If the scenario has
 * traffic, it builds a spawner, attaches a trigger box sized to the vehicle, and asks a factory
 * for a pool of traffic cars. Each car comes back through a callback, and the spawner gets the
 * pool once the last expected car arrives. Traffic intensity scales the spawner's car amount and
 * is written back into the modified exercise parameters. Lane speed limits are then mapped to
 * localized values. Many of the interface members here are empty or return fixed values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AGXUnity;
using JetBrains.Annotations;
using TellaDor.AGXNative;
using TellaDor.AGXNative.Composer;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Algoryx;
using TellaDor.Services.SceneryService;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleFactory;
using VehicleDynamics;
using VehicleDynamics.AGX;
using Zenject;
using Object = UnityEngine.Object;

namespace  TellaDor.Services   {
    /// <summary>
    /// The Inject-marked fields and the Inject method are filled and called by the Zenject
    /// container.
    /// </summary>
    public class AlgoryxTrafficService : MonoBehaviour, ITrafficService, ISceneService, IService, IRebootable
    {
        /// <summary>
        /// Holds every created traffic car. OnVehicleCreated adds to it, InitSpawner passes it to
        /// the spawner, and exercise end walks it to unregister rigid bodies.
        /// </summary>
        private List<GameObject> _trafficVehicles = new List<GameObject>();

        [Inject][UsedImplicitly] private ISimulatorModes simMode;
        [Inject][UsedImplicitly] private IGlobalSceneryService _globalSceneryService;
        [Inject][UsedImplicitly] private ISceneryService _sceneryService;
        [Inject][UsedImplicitly] private DiContainer _container;
        [Inject][UsedImplicitly] private IContextService _contextService;
        [Inject][UsedImplicitly] private ITrafficVehicleFactoryService _trafficVehicleFactoryService;
        [Inject][UsedImplicitly] protected IVehicleService _vehicleService;
        [Inject][UsedImplicitly] protected TrafficService.ColliderFactory _encapsuleColliderFactory;
        [Inject][UsedImplicitly] protected IAlgoryxCollisionsService _collisionsService;

        [Inject][UsedImplicitly] private IConfiguration _configuration;

        /// <summary>
        /// The property has no setter or initializer, so it stays null.
        /// </summary>
        public string ServiceName { get; }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        private TSMainManager _trafficNetworkManager;
        public TSMainManager TsMainManager {
            // Uses Unity's object truthiness, so a destroyed manager counts as missing and
            // triggers a new search.
            get {
                if (_trafficNetworkManager) return _trafficNetworkManager;
                TSMainManager[] findObjectsOfType = FindObjectsOfType<TSMainManager>();
                // The loop returns on its first element, so with several managers only the first
                // found is cached. With none, it returns null and searches again on the next call.
                foreach (var mainManager in findObjectsOfType) {
                    return _trafficNetworkManager = mainManager;
                }
                return null;
            }
        }

        /// <summary>
        /// Car count per vehicle type. CalculateTotalCars rebuilds it and CreateTrafficVehicles
        /// reads it.
        /// </summary>
        private Dictionary<TrafficVehicleInfo.Id, int> _maxVehiclePerType;
        private GameObject _spawnedEntitiesContainer;
        private SMKTrafficSpawner _trafficSpawner;
        public SMKTrafficSpawner TrafficSpawner {
            get { return _trafficSpawner; }
        }

        public ITrafficVehicleFactoryService FactoryService { get; set; }
        private GameObject _carsContainer;
        /// <summary>
        /// Expected pool size. OnVehicleCreated compares it with the pool count to detect that
        /// every requested car has arrived.
        /// </summary>
        private int _totalcars;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration) {
            string scenery;
            // A scenario whose database entry has HasTraffic other than "1" makes the service
            // report ready without building anything. A missing SCENARIO parameter lets setup
            // continue. First throws if no database value matches the scenario.
            bool getScenery = _contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scenery);
            if (getScenery && !_configuration.OriginalSimParametersDB.GetParamByID("SCENARIO").Values.First(x => x.Value.Equals(scenery)).HasTraffic.Equals("1")) {
                IsServiceReady = true;
                if (OnServiceReady != null) OnServiceReady(this);
                return;

            }

            _trafficSetting = _configuration.GetSetting<TrafficSetting>();

            // The spawner must exist before SetVehicleComponents, which parents it to the main
            // vehicle, and before the intensity code, which writes its Amount. Reading
            // TsMainManager here also fills the cached manager field that LocalizeSpeeds reads
            // directly.
            _trafficSpawner = new GameObject("TrafficSpawner").AddComponent<SMKTrafficSpawner>();
            _trafficSpawner.manager = TsMainManager;
            _trafficSpawner.SetSettings(_trafficSetting);
            
            BasicScenerySetting _scenarioConfig= _configuration.GetSetting<BasicScenerySetting>();
            _trafficSpawner.unusedCarsPosition = _scenarioConfig.unusedAssetsPosition;
            _trafficSpawner.Container=_container;

            _spawnedEntitiesContainer = new GameObject("SpawnedEntitiesContainer");
            _spawnedEntitiesContainer.transform.position = new Vector3(5000, 5000, 5000);

            // In replay mode the trigger box and the spawner parenting are skipped.
            if (!simMode.IsReplayMode()) {
                SetVehicleComponents();
            }

            // Cars are created only in simulation mode with a nonzero Amount. In that case the
            // spawner is initialized later from OnVehicleCreated; otherwise it is initialized at
            // once with the empty pool. The cars are counted from the unscaled Amount, and
            // SetTrafficIntensity then scales Amount afterwards: for example, 40 with intensity
            // "0.5" becomes 20.
            if (simMode.IsSimulationMode() && _trafficSpawner.Amount != 0) {
                CreateTrafficVehicles();
                SetTrafficIntensity();
            } else {
                InitSpawner();
            }

            LocalizeSpeeds();

            // Readiness is raised without waiting for the factory callbacks to deliver the cars.
            IsServiceReady = true;
            if (OnServiceReady != null) OnServiceReady(this);
        }

        public void FinalizeInScene() {
            // Undoes the subscription made in Inject.
            _vehicleService.OnCompletedSpawn -= OnCompletedVehicleSpawned;
        }

        public void OnExerciseEndInScene() {
            // Only cars that carry a RigidBody on their root object are deregistered from the
            // collision service.
            for (int i = 0; i < _trafficVehicles.Count; i++) {
                RigidBody rigidBody = _trafficVehicles[i].GetComponent<RigidBody>();
                if (rigidBody != null) {
                    _collisionsService.DesregisterDynamicRigidBody(rigidBody);
                }
            }

            IsServiceReady = false;
        }

        public event Action OnFillBusStops;
        public event Action OnReleaseBusStops;
        public event Action OnBusStopEnter;
        public event Action OnBusStopExit;

        public void FillAllBusStops() {
        }

        public void ReleaseAllBusStops() {
        }

        public void BusStopReady() {
        }

        public event Action OnTrafficCleared;
        public event Action OnCrossingEntityCleared;

        public bool TrafficIntensityLocked { get; set; }

        private float _trafficIntensity;

        public float TrafficIntensity {
            get { return _trafficIntensity; }
            // Stores the value, then applies it. TrafficIntensityLocked is not consulted here.
            set { SetTrafficIntensity(_trafficIntensity = value); }
        }

        public void ClearTraffic() {
            // There is no spawner before InitializeInScene runs, or when the scenario has no
            // traffic.
            if (_trafficSpawner == null) return;
            _trafficSpawner.RemoveAllCars();
            if (OnTrafficCleared != null) OnTrafficCleared();
        }

        public void ClearCrossingEntities() {
        }
        
        public float GetUserLaneSpeed() {
            // A fixed value, whatever lane the user is in.
            return 100f;
        }

        public event Action<TCrossingEntityType> OnCrossingEntitySpawned;
        public event Action OnSpawnAccident;
        public event Action OnSpawnBrokenCar;
        public event Action<TVehicleType> OnVehicledSpawned;
        public event Action<float> OnTrafficIntensityChanged;
        public event Action OnVehicleOvertakingSpawned;
        public event Action OnTrafficJamCreated;
        
        public void SpawnAccidentByDifficulty(TDifficulty diff) { }
        public void SpawnBrokenCarByDifficulty(TDifficulty diff) { }
        public void SpawnAccidentByDistance(float distance) { }
        public void SpawnBrokenCarByDistance(float distance) { }

        public void GetPositionRelativeToUserVehicle(float distance, out Vector3? position, out Quaternion? rotation) {
            // Ignores distance and always hands back Vector3.back with the identity rotation.
            position = Vector3.back;
            rotation = Quaternion.identity;
        }

        public void SpawnVehicleByDistance(TVehicleType vType = TVehicleType.car, float distance = 10f) { }

        public bool SpawnVehicleByTime(TVehicleType vType = TVehicleType.car, float time = 5f) { return false; }

        public void SpawnCrossingEntityByDistance(TCrossingEntityType cType = TCrossingEntityType.pedestrian, float distance = 50f) {}

        public void SpawnCrossingEntityByDifficulty(TCrossingEntityType cType = TCrossingEntityType.pedestrian, TDifficulty diff = TDifficulty.Easy) { }

        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex) { }

        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex, out TSTrafficAI entity) {
            entity = null;
        }

        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, Vector3 pos, Quaternion rot, int laneIndex, int pointIndex, out TSTrafficAI entity) {
            entity = null;
        }

        public System.Collections.Generic.IEnumerator<float> SpawnTrafficEntity(TrafficVehicleInfo.Id trafficentityType, int laneindex, CoroutineResult<TSTrafficAI> output) {
            yield break;
        }

        public System.Collections.Generic.IEnumerator<float> SpawnTrafficEntity(TrafficVehicleInfo.Id trafficentityType, Vector3 pos, Quaternion rot, int laneindex, int pointIndex,
            CoroutineResult<TSTrafficAI> output) {
            yield break;
        }

        public void ReleaseTrafficEntity(TSTrafficAI entity) {
        }

        public void SpawnTrainInLevelCrossing() { }

        public void SpawnVehicleForOvertaking(float obstacleDistance) {
        }

        public void SpawnSlowVehicle(float obstacleDistance) {
        }

        public void CreateTrafficJam() {
        }

        public TSLaneConnector GetConnectorBetweenLanes(TSLaneInfo originLane, TSLaneInfo endLane) {
            return null;
        }
        
        public event Action<TSLaneInfo> OnUserLaneChange;
        public event Action<TSPoints> PlacedInPriorityNode;
        public event Action<TSPoints> StopWatched;
        public event Action<TSPoints> StopCrossed;
        public event Action<TSPoints> StopFinished;
        public event Action<TSTrafficLight> TrafficLightWatched;
        public event Action<TSTrafficLight> TrafficLightCrossed;
        public event Action<TSTrafficLight> TrafficLightFinished;
        public event Action<LaneInfo> NewNodeReached;
        public event Action<LaneInfo> UpdatedLaneInfo;
        public event Action<VehicleAroundEventsArg> VehicleBehind;

        public LaneInfo CurrentLaneInfo() {
            return null;
        }

        public void SpawnTrafficEntity(TSTrafficAI vehicleAi, int laneindex) {
            
        }

        public System.Collections.IEnumerator Reboot() {
            // Completes immediately without yielding any step.
            yield break;
        }

        #region CarsFactory

        private TrafficSetting _trafficSetting;

        private void InitSpawner() {
            // Clears initializeOnStart and then initializes the spawner explicitly with the shared
            // pool list. Cars added to that list later are in the same list object the spawner
            // received.
            _trafficSpawner.initializeOnStart = false;
            _trafficSpawner.InitializeMe(_trafficVehicles);
        }

        /// <summary>
        /// Builds a trigger box around the main vehicle from its non-sensor AGX boxes, so contacts
        /// from any direction are tracked. It then parents the spawner to the vehicle at the
        /// origin.
        /// </summary>
        protected virtual void SetVehicleComponents() {
            //assign box collider to track 360 degrees collisions

            EncapsulateColliderUtility encapsuleCollider2 = _encapsuleColliderFactory.Create();
            encapsuleCollider2.gameObject.transform.position = Vector3.zero;
            encapsuleCollider2.gameObject.transform.rotation = Quaternion.identity;
            _vehicleService.MainVehicle.AddChild(encapsuleCollider2.transform);

            AlgoryxInternalInterfaces algoryxInternalInterfaces = _vehicleService.MainVehicle.GetComponentInVehicle<AlgoryxInternalInterfaces>();

            // Unity Bounds are world-axis-aligned, so the body is measured unrotated. A rotated
            // vehicle would otherwise yield a larger box. The rotation is restored afterwards and
            // copied onto the holder so the box turns with the vehicle.
            Quaternion aux = algoryxInternalInterfaces.transform.rotation;
            algoryxInternalInterfaces.transform.rotation = Quaternion.identity;
            AddChildBoundsColliderAGX(algoryxInternalInterfaces.gameObject, true, encapsuleCollider2.gameObject);
            algoryxInternalInterfaces.transform.rotation = aux;
            encapsuleCollider2.gameObject.transform.rotation = algoryxInternalInterfaces.transform.rotation;

            _trafficSpawner.transform.position = Vector3.zero;
            _vehicleService.MainVehicle.AddChild(_trafficSpawner.transform);
        }

        private void AddChildBoundsColliderAGX(GameObject physicGameObject, bool isTrigger, GameObject holder) {
            AGXUnity.Collide.Box[] boxColliders = physicGameObject.GetComponentsInChildren<AGXUnity.Collide.Box>();
            // The bounds start as a zero-size point at the physics object's position. That point
            // is always inside the result, even when no boxes are found.
            Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
            bounds.center = physicGameObject.transform.position;
            bounds.size = Vector3.zero;
            foreach (AGXUnity.Collide.Box singleCollider in boxColliders) {
                if (singleCollider.IsSensor == false) {
                    // Each box adds an axis-aligned box twice its half extents, centred on its
                    // GameObject position. For example, half extents (1, 0.75, 2) add a size of
                    // (2, 1.5, 4).
                    bounds.Encapsulate(new Bounds(singleCollider.gameObject.transform.position, singleCollider.HalfExtents * 2));
                }
            }

            var boxCollider = holder.AddComponent<BoxCollider>();
            // The centre is converted into the physics object's local space, while the size stays
            // in world units.
            boxCollider.center = physicGameObject.transform.InverseTransformPoint(bounds.center);
            boxCollider.size = bounds.size;
            boxCollider.isTrigger = isTrigger;
        }

        #endregion

        [Inject]
        private void Inject() {
            // Paired with the removal in FinalizeInScene.
            _vehicleService.OnCompletedSpawn += OnCompletedVehicleSpawned;
        }

        private void OnCompletedVehicleSpawned() {
            
        }
        
        /// <summary>
        /// Sets Amount to round(totalAmountOfCars × intensity clamped to 0–1) when the scenario has
        /// traffic, and 0 otherwise. For example, 50 × 0.3 gives 15. An intensity below 0.1 also
        /// removes all cars. Nothing happens when the SCENARIO parameter is absent.
        /// </summary>
        private void SetTrafficIntensity(float intensity) {
            string scenery;
            bool getScenery = _contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scenery);
            if (getScenery) {
                var scenario = _configuration.OriginalSimParametersDB.GetParamByID("SCENARIO").Values.First(x => x.Value.Equals(scenery));
                if (_trafficSpawner != null) _trafficSpawner.Amount = scenario.HasTraffic.Equals("1") ? Mathf.RoundToInt(_trafficSpawner.totalAmountOfCars * Mathf.Clamp(intensity, 0, 1)) : 0;
                if (intensity < 0.1f) {
                    ClearTraffic();
                }
                if(OnTrafficIntensityChanged != null)OnTrafficIntensityChanged(intensity);
                // Stored with two decimals, so 0.456 is written as "0.46".
                _contextService.ModifiedExerciseParameteres["TRAFFIC_INTENSITY"] = intensity.ToString("0.00");
            }
        }

        /// <summary>
        /// Scales the current Amount by the original TRAFFIC_INTENSITY parameter, but only when
        /// both that parameter and SCENARIO exist.
        /// </summary>
        private void SetTrafficIntensity() {
            string intensity;
            string secenary; 
            bool getIntensity = _contextService.OriginalExerciseParameteres.TryGetValue("TRAFFIC_INTENSITY", out intensity);
            bool getScenery = _contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out secenary);
            if (getIntensity && getScenery) {
                // Invariant culture lets "0.5" parse the same in every locale. Text that is not a
                // number makes float.Parse throw.
                _trafficSpawner.Amount = Mathf.RoundToInt(_trafficSpawner.Amount * float.Parse(intensity, CultureInfo.InvariantCulture));
            }
        }

        private void CreateTrafficVehicles() {
            _carsContainer = new GameObject("TrafficCarsContainer");
            // The total must be known before any request, because the factory callback compares
            // the pool against it.
            _totalcars = CalculateTotalCars();
            for (int i = 0; i < _trafficSetting.VehiclesIds.Count; i++) {
                int value;
                // TryGetValue leaves 0 for an unknown Id, so that type gets no cars.
                _maxVehiclePerType.TryGetValue(_trafficSetting.VehiclesIds[i].Id, out value);
                for (int j = 0; j < value; j++) {
                    // Each request ends in OnVehicleCreated with the built car.
                    _trafficVehicleFactoryService.Create(_trafficSetting.VehiclesIds[i].Id, OnVehicleCreated);
                }
            }
        }

        private int CalculateTotalCars() {
            _maxVehiclePerType = new Dictionary<TrafficVehicleInfo.Id, int>();
            int totalCars = 0;
            for (int i = 0; i < _trafficSetting.VehiclesIds.Count; i++) {
                // Proportion is read as a percentage and floored. For example, Amount 30 with
                // proportion 25 gives 7.5, which becomes 7, so the sum can fall short of Amount.
                int instantiableCars = Mathf.FloorToInt((_trafficSpawner.Amount * _trafficSetting.VehiclesIds[i].Proportion) / 100f);
                // A repeated Id in VehiclesIds makes Add throw.
                _maxVehiclePerType.Add(_trafficSetting.VehiclesIds[i].Id, instantiableCars);
                totalCars = totalCars + instantiableCars;
            }
            return totalCars;
        }

        private void OnVehicleCreated(GameObject vehicle) {
            _collisionsService.RegisterDynamicRigidBody(vehicle.GetComponentInChildren<RigidBody>(), vehicle.GetComponentInChildren<MultiTag>());
            // Created cars start inactive under the container until the spawner uses them.
            vehicle.SetActive(false);
            vehicle.transform.parent = _carsContainer.transform;

            _trafficVehicles.Add(vehicle);
            TrafficParticleEmmiter particles = vehicle.GetComponentInChildren<TrafficParticleEmmiter>();
            if(particles!=null)particles.Initialize();

            // Equality holds once, when the last expected car arrives, so the spawner is
            // initialized a single time.
            if (_totalcars == _trafficVehicles.Count) {
                InitSpawner();
            }
        }

        private void LocalizeSpeeds() {
            //Localize the speeds and assign the local ones
            TrafficSpeedsSetting trafficSpeeds = _configuration.GetSetting<TrafficSpeedsSetting>();
            // Without a speed setting, each lane's localized speed is its maxSpeed truncated to an
            // int.
            if (ObjectUtil.IsNull(trafficSpeeds)) {
                for (int i = 0; i < _trafficNetworkManager.lanes.Length; i++) {
                    _trafficNetworkManager.lanes[i].localizedMaxSpeed = (int) _trafficNetworkManager.lanes[i].maxSpeed;
                }
                return;
            }

            Dictionary<int, int> speedDictionary = new Dictionary<int, int>();
            foreach (var trafficSpeed in trafficSpeeds.speeds) {
                // A repeated id in the speed list makes Add throw.
                speedDictionary.Add(trafficSpeed.id, trafficSpeed.speed);
            }

            for (int i = 0; i < _trafficNetworkManager.lanes.Length; i++) {
                // The lookup key is the lane's maxSpeed truncated to an int. With maxSpeed 50.0
                // and an entry {50, 30}, the lane gets 30; lanes with no matching entry keep their
                // truncated maxSpeed.
                if (speedDictionary.ContainsKey((int)_trafficNetworkManager.lanes[i].maxSpeed)) {
                    _trafficNetworkManager.lanes[i].localizedMaxSpeed = speedDictionary[(int)_trafficNetworkManager.lanes[i].maxSpeed];
                } else {
                    _trafficNetworkManager.lanes[i].localizedMaxSpeed = (int)_trafficNetworkManager.lanes[i].maxSpeed;
                }
            }

        }
    }
}
