using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services.SceneryService;
using TellaDor.SimulatorModes;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Zenject;
using Random = UnityEngine.Random;

namespace TellaDor.Services
{
    /// <summary>
    /// Traffic service over the iTS road network: the spawner keeps the traffic cars (made by the traffic vehicle
    /// factory) around the user vehicle, a player finder on the user vehicle follows its lane and point and raises the
    /// lane events, and the PI places accidents, broken cars, crossing entities (from the traffic setting's prefabs),
    /// traffic cars to overtake, slow ones and jams on the user's lane ahead of it, emergency cars behind it and a train
    /// on the nearest level crossing's lane. From the user's nodes it tells the stop sign or traffic light ahead (seen,
    /// crossed, left), the nodes a traffic entity reserved that the user steps on, and every frame the traffic vehicles
    /// behind the user on its lane. The network's traffic lights are paired with their graphic lights.
    /// </summary>
    public class TrafficService : MonoBehaviour, ITrafficService, IRebootable
    {
        private const string LogTag = "TrafficService";

        // Lanes followed ahead of the user vehicle to find a spawn point
        private const int MaxLanesAhead = 20;

        // Distance from the lane at which crossing entities start to cross it
        private const float CrossingSideDistance = 5f;

        // Distance ahead of the user vehicle within which it sees a stop sign or a traffic light
        private const float SignalWatchDistance = 50f;

        // Distance behind the user vehicle, and away from its lane, within which a traffic vehicle is behind it
        private const float VehicleBehindDistance = 100f;
        /// <summary>
        /// Greatest sideways distance from the line through the user vehicle along its lane.
        /// </summary>
        private const float VehicleBehindLaneWidth = 2f;

        // Where a traffic jam starts ahead of the user vehicle, its cars' gap and how many they are
        private const float JamDistance = 50f;
        private const float JamGap = 10f;
        /// <summary>
        /// The jam's cars stand at 50, 60 and 70 m ahead.
        /// </summary>
        private const int JamCars = 3;

        // Spawn distances of the obstacles by difficulty (the same as the PI's)
        private static readonly Dictionary<TDifficulty, float> DistanceByDifficulty = new Dictionary<TDifficulty, float>
        {
            { TDifficulty.Easy, 100f },
            { TDifficulty.Medium, 50f },
            { TDifficulty.Hard, 30f }
        };

        public class ColliderFactory : Factory<EncapsulateColliderUtility>
        {
        }

        public class PlayerFinderFactory : Factory<JALTALORTrafficPlayerFinder>
        {
        }

        [Inject] protected ISimulatorModes simMode;
        [Inject] protected IContextService _contextService;
        [Inject] protected IConfiguration _configuration;
        [Inject] protected IVehicleService _vehicleService;
        [Inject] protected DiContainer _container;
        [Inject] protected ColliderFactory _colliderFactory;
        [Inject] protected PlayerFinderFactory _playerFinderFactory;

        [Inject]
        public ITrafficVehicleFactoryService FactoryService { get; set; }

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public event Action OnTrafficCleared;
        public event Action OnCrossingEntityCleared;
        public event Action<TCrossingEntityType> OnCrossingEntitySpawned;
        public event Action OnSpawnAccident;
        public event Action OnSpawnBrokenCar;
        public event Action<TVehicleType> OnVehicledSpawned;
        public event Action<float> OnTrafficIntensityChanged;
        public event Action OnVehicleOvertakingSpawned;
        public event Action OnTrafficJamCreated;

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

        private readonly List<GameObject> _trafficVehicles = new List<GameObject>();
        private readonly List<GameObject> _spawnedVehicles = new List<GameObject>();
        private readonly List<CrossingEntityMovement> _crossingEntities = new List<CrossingEntityMovement>();
        private readonly List<GameObject> _emergencyCars = new List<GameObject>();
        /// <summary>
        /// Number of traffic cars created for each vehicle type, from the setting's proportions.
        /// </summary>
        private Dictionary<TrafficVehicleInfo.Id, int> _maxVehiclePerType;
        private TrafficSetting _trafficSetting;
        private SMKTrafficSpawner _trafficSpawner;
        private GameObject _carsContainer;
        private GameObject _spawnedEntitiesContainer;
        private GameObject _crossingEntitiesPool;
        /// <summary>
        /// Where released traffic entities are parked out of sight.
        /// </summary>
        private Vector3 _unusedPosition;
        /// <summary>
        /// Number of creations awaited before the spawner is initialized.
        /// </summary>
        private int _totalCars;
        private float _trafficIntensity;

        private LaneInfo _currentLaneInfo;
        /// <summary>
        /// -1 means the user vehicle is on its lane's own points, not on a connector.
        /// </summary>
        private int _currentConnector = -1;
        private int _currentPoint;

        // The stop sign or traffic light point ahead that the user vehicle watches, and whether it crossed it
        private TSPoints _signalPoint;
        private bool _signalCrossed;

        /// <summary> Follows the user vehicle on the road network </summary>
        public JALTALORTrafficPlayerFinder PlayerFinder { get; private set; }

        public SMKTrafficSpawner TrafficSpawner { get { return _trafficSpawner; } }

        private TSMainManager _trafficNetworkManager;
        public TSMainManager TsMainManager
        {
            get
            {
                // Unity's null check also catches a destroyed manager, which is then searched for
                // again.
                if (_trafficNetworkManager) return _trafficNetworkManager;
                return _trafficNetworkManager = FindObjectOfType<TSMainManager>();
            }
        }

        public bool TrafficIntensityLocked { get; set; }

        public float TrafficIntensity
        {
            get { return _trafficIntensity; }
            // Stores the value, then applies it to the spawner and the exercise parameters.
            set { SetTrafficIntensity(_trafficIntensity = value); }
        }

        #region Service

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // Without traffic, no spawner or containers are made; the methods that need the
            // spawner return when it is null.
            if (!HasTraffic())
            {
                SetReady();
                return;
            }

            _trafficSetting = _configuration.GetSetting<TrafficSetting>();
            _unusedPosition = _configuration.GetSetting<BasicScenerySetting>().unusedAssetsPosition;
            InitializeTrafficLights();

            _trafficSpawner = new GameObject("TrafficSpawner").AddComponent<SMKTrafficSpawner>();
            _trafficSpawner.manager = TsMainManager;
            _trafficSpawner.SetSettings(_trafficSetting);
            _trafficSpawner.unusedCarsPosition = _unusedPosition;
            _trafficSpawner.Container = _container;

            _spawnedEntitiesContainer = new GameObject("SpawnedEntitiesContainer");
            // Children get their world position set after parenting, so this far-off position only
            // matters for entities not yet placed.
            _spawnedEntitiesContainer.transform.position = new Vector3(5000, 5000, 5000);
            _crossingEntitiesPool = new GameObject("CrossingEntitiesPool");
            // The pool is inactive, which hides its entities; an entity counts as pooled exactly
            // while its parent is the pool.
            _crossingEntitiesPool.SetActive(false);

            // In replay no player finder is added, so no lane is known and the obstacle methods
            // spawn nothing.
            if (!simMode.IsReplayMode())
            {
                SetVehicleComponents();
            }

            // Traffic cars are made only in simulation with a nonzero amount; otherwise the
            // spawner starts at once with none.
            if (simMode.IsSimulationMode() && _trafficSpawner.Amount != 0)
            {
                // Cars are created from the full amount before the exercise's intensity scales it,
                // so the pool is sized for full traffic.
                CreateTrafficVehicles();
                SetTrafficIntensity();
            }
            else
            {
                InitSpawner();
            }

            LocalizeSpeeds();
            SetReady();
        }

        public void FinalizeInScene()
        {
            // Undoes the subscription made on injection.
            _vehicleService.OnCompletedSpawn -= OnCompletedVehicleSpawned;
            if (PlayerFinder != null)
            {
                PlayerFinder.LaneChanged -= OnPlayerNodeReached;
                PlayerFinder.ForcedLaneUpdating -= OnPlayerLaneUpdated;
            }
            // The containers were made in the active scene (the starting scene), which stays: they go with the exercise.
            foreach (GameObject container in new[] { _carsContainer, _spawnedEntitiesContainer, _crossingEntitiesPool })
            {
                if (container != null) Destroy(container);
            }
            _trafficVehicles.Clear();
            _spawnedVehicles.Clear();
            _emergencyCars.Clear();
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }

        public IEnumerator Reboot()
        {
            ClearTraffic();
            ClearCrossingEntities();
            yield break;
        }

        /// <summary> Pairs each traffic light of the network with the graphic light of the scenery that has its id </summary>
        private void InitializeTrafficLights()
        {
            GraphicTrafficLight[] graphics = FindObjectsOfType<GraphicTrafficLight>();
            foreach (LogicTrafficLight trafficLight in FindObjectsOfType<LogicTrafficLight>())
            {
                GraphicTrafficLight graphic = graphics.FirstOrDefault(g => g.ID == trafficLight._id);
                if (graphic != null) trafficLight.InitializeTrafficLight(graphic);
            }
        }

        /// <summary> Whether the exercise's scenario has traffic (an exercise without scenario has) </summary>
        protected virtual bool HasTraffic()
        {
            string scenery;
            if (!_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scenery))
            {
                return true;
            }
            // First throws if the scenario is not in the parameters database; traffic is on only
            // for the value "1".
            return _configuration.OriginalSimParametersDB.GetParamByID("SCENARIO").Values.First(x => x.Value.Equals(scenery)).HasTraffic.Equals("1");
        }

        private void SetReady()
        {
            IsServiceReady = true;
            if (OnServiceReady != null) OnServiceReady(this);
        }

        [Inject]
        private void Inject()
        {
            // Subscribed on injection, before InitializeInScene, so a respawn is never missed.
            _vehicleService.OnCompletedSpawn += OnCompletedVehicleSpawned;
        }

        private void OnCompletedVehicleSpawned()
        {
            // A respawn before the network has lanes would leave the finder nothing to search.
            if (PlayerFinder != null && TsMainManager.lanes.Length > 0)
            {
                PlayerFinder.VehicleRespawn();
            }
        }

        #endregion

        #region User vehicle

        /// <summary>
        /// Gives the user vehicle a trigger box around it (for the traffic to notice it from every side), the player
        /// finder and the spawner.
        /// </summary>
        protected virtual void SetVehicleComponents()
        {
            IUserVehicle mainVehicle = _vehicleService.MainVehicle;

            EncapsulateColliderUtility encapsulateCollider = _colliderFactory.Create();
            mainVehicle.AddChild(encapsulateCollider.transform);
            encapsulateCollider.AddChildBoundsCollider(mainVehicle.Dynamics.VehicleBase.gameObject, true);

            PlayerFinder = _playerFinderFactory.Create();
            mainVehicle.AddChild(PlayerFinder.transform);
            PlayerFinder.LaneChanged += OnPlayerNodeReached;
            PlayerFinder.ForcedLaneUpdating += OnPlayerLaneUpdated;
            PlayerFinder.Initialize(TsMainManager);
            if (TsMainManager.lanes.Length > 0)
            {
                PlayerFinder.VehicleRespawn();
            }

            _trafficSpawner.transform.position = Vector3.zero;
            mainVehicle.AddChild(_trafficSpawner.transform);
        }

        private void OnPlayerNodeReached(object sender, LaneChangedEventArgs args)
        {
            SetCurrentLane(args);
            // Lane change is raised only when the lane index differs; every node raises
            // NewNodeReached.
            if (args.Lane != args.PreviousLane && OnUserLaneChange != null) OnUserLaneChange(_currentLaneInfo.Lane);
            if (NewNodeReached != null) NewNodeReached(_currentLaneInfo);

            // The point indexes the lane's points or the connector's, whichever the user vehicle
            // is on.
            TSPoints node = CurrentPoints()[_currentPoint];
            if (node.carwhoReserved != null && PlacedInPriorityNode != null) PlacedInPriorityNode(node);
            FollowSignal(node);
        }

        /// <summary>
        /// The stop sign or traffic light ahead: seen when it comes within the watch distance, crossed when the user
        /// vehicle is on its node, left once it is no longer the one ahead (passed, or the user took another way).
        /// </summary>
        private void FollowSignal(TSPoints node)
        {
            TSPoints ahead = SignalAhead(node);
            // Leaving is handled before watching, so moving straight from one signal to the next
            // raises finished for the old one, then watched for the new one, in one call.
            if (_signalPoint != null && ahead != _signalPoint)
            {
                RaiseSignal(_signalPoint, StopFinished, TrafficLightFinished);
                _signalPoint = null;
                _signalCrossed = false;
            }
            if (ahead != null && _signalPoint == null)
            {
                _signalPoint = ahead;
                RaiseSignal(ahead, StopWatched, TrafficLightWatched);
            }
            // Crossed is raised once per signal, however many times the finder reports its node.
            if (ahead != null && ahead == node && !_signalCrossed)
            {
                _signalCrossed = true;
                RaiseSignal(ahead, StopCrossed, TrafficLightCrossed);
            }
        }

        private static void RaiseSignal(TSPoints node, Action<TSPoints> stopEvent, Action<TSTrafficLight> lightEvent)
        {
            // A node with a traffic light raises only the light's event, even if it is also
            // flagged as a stop.
            if (node.trafficLight != null)
            {
                if (lightEvent != null) lightEvent(node.trafficLight);
            }
            else if (stopEvent != null)
            {
                stopEvent(node);
            }
        }

        /// <summary> The first node from the user's, within the watch distance, with a stop sign or a traffic light </summary>
        private TSPoints SignalAhead(TSPoints node)
        {
            Vector3 previous = node.point;
            float travelled = 0f;
            // The user's own node comes first, at distance 0, so a signal on it is found.
            foreach (TSPoints next in new[] { node }.Concat(PointsAhead()))
            {
                travelled += Vector3.Distance(previous, next.point);
                if (travelled > SignalWatchDistance) return null;
                if (next.stop || next.trafficLight != null) return next;
                previous = next.point;
            }
            return null;
        }

        /// <summary> Tells the traffic vehicles on the road behind the user vehicle, along its lane </summary>
        private void Update()
        {
            // Nothing is computed without listeners or while the user vehicle is off the network.
            if (_currentLaneInfo == null || VehicleBehind == null) return;

            Vector3 user = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleTransform>().Position;
            Vector3 direction = _currentLaneInfo.LaneDirection.normalized;
            foreach (GameObject vehicle in _trafficVehicles.Concat(_spawnedVehicles))
            {
                TSTrafficAI ai = vehicle.GetComponent<TSTrafficAI>();
                if (!vehicle.activeInHierarchy || ai == null) continue;

                Vector3 toUser = user - vehicle.transform.position;
                // Projection on the lane direction: positive means the vehicle is behind the user.
                // A car 30 m behind and 1 m to the side gives 30 and 1, which counts.
                float distance = Vector3.Dot(toUser, direction);
                if (distance <= 0f || distance > VehicleBehindDistance || (toUser - direction * distance).magnitude > VehicleBehindLaneWidth) continue;

                Collider body = vehicle.GetComponent<Collider>();
                // A vehicle without a collider reports a height of 0.
                TrafficVehicleData data = new TrafficVehicleData(ai.myVehicleType, ai.CarSpeed, ai.carDepth, body != null ? body.bounds.size.y : 0f);
                VehicleBehind(new VehicleAroundEventsArg(data, distance, CurrentPoints()[_currentPoint], _emergencyCars.Contains(vehicle)));
            }
        }

        private void OnPlayerLaneUpdated(object sender, LaneChangedEventArgs args)
        {
            SetCurrentLane(args);
            if (UpdatedLaneInfo != null) UpdatedLaneInfo(_currentLaneInfo);
        }

        private void SetCurrentLane(LaneChangedEventArgs args)
        {
            TSLaneInfo lane = TsMainManager.lanes[args.Lane];
            // The allowed types are the enum flags set in the lane's vehicle type mask.
            _currentLaneInfo = new LaneInfo
            {
                Lane = lane,
                Id = args.Lane,
                LaneDirection = args.Direction,
                Connector = args.Connector == -1 ? null : lane.connectors[args.Connector],
                AllowedVehicleTypes = Enum.GetValues(typeof(TSLaneInfo.VehicleType)).Cast<TSLaneInfo.VehicleType>()
                    .Where(type => (lane.vehicleType & type) != 0).ToList()
            };
            _currentConnector = args.Connector;
            _currentPoint = args.Point;
        }

        public LaneInfo CurrentLaneInfo()
        {
            return _currentLaneInfo;
        }

        /// <summary> The points of the user's lane or connector </summary>
        private TSPoints[] CurrentPoints()
        {
            TSLaneInfo lane = TsMainManager.lanes[_currentLaneInfo.Id];
            return _currentConnector == -1 ? lane.points : lane.connectors[_currentConnector].points;
        }

        public float GetUserLaneSpeed()
        {
            return _currentLaneInfo == null ? 0f : _currentLaneInfo.Lane.localizedMaxSpeed;
        }

        public TSLaneConnector GetConnectorBetweenLanes(TSLaneInfo originLane, TSLaneInfo endLane)
        {
            int endLaneIndex = Array.IndexOf(TsMainManager.lanes, endLane);
            // Null when no connector of the origin leads to the end lane, including when the end
            // lane is not in the network.
            return originLane.connectors.FirstOrDefault(connector => connector.nextLane == endLaneIndex);
        }

        /// <summary>
        /// The point of the road network at that distance ahead of the user vehicle along its lane (following the
        /// straight connectors), and the rotation along the road there; null if the network ends before.
        /// </summary>
        public void GetPositionRelativeToUserVehicle(float distance, out Vector3? position, out Quaternion? rotation)
        {
            Quaternion nodeRotation;
            TSPoints node = NodeAtDistance(distance, out nodeRotation);
            position = node == null ? (Vector3?)null : node.point;
            rotation = node == null ? (Quaternion?)null : nodeRotation;
        }

        /// <summary>
        /// The node of the road network at that distance along the user's lane, ahead of the user vehicle (behind it on its
        /// lane for a negative distance), and the rotation along the road there; null if the network ends before.
        /// </summary>
        private TSPoints NodeAtDistance(float distance, out Quaternion rotation)
        {
            rotation = Quaternion.identity;
            if (_currentLaneInfo == null)
            {
                return null;
            }

            Vector3 previous = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleTransform>().Position;
            float travelled = 0f;
            // Behind the user only the points earlier on the current lane or connector are walked,
            // so a negative distance can end sooner than a positive one.
            foreach (TSPoints node in distance < 0f ? PointsBehind() : PointsAhead())
            {
                travelled += Vector3.Distance(previous, node.point);
                // Points at the same spot are skipped so LookRotation never gets a zero vector.
                // With nodes at 20, 40 and 60 m, a distance of 50 gives the node at 60.
                if (travelled >= Mathf.Abs(distance) && node.point != previous)
                {
                    // Behind the user the rotation still points forward along the road, toward the
                    // user vehicle.
                    rotation = Quaternion.LookRotation(distance < 0f ? previous - node.point : node.point - previous);
                    return node;
                }
                previous = node.point;
            }
            return null;
        }

        private IEnumerable<TSPoints> PointsBehind()
        {
            TSPoints[] points = CurrentPoints();
            for (int point = _currentPoint - 1; point >= 0; point--)
            {
                yield return points[point];
            }
        }

        private IEnumerable<TSPoints> PointsAhead()
        {
            TSLaneInfo[] lanes = TsMainManager.lanes;
            int lane = _currentLaneInfo.Id;
            int connector = _currentConnector;
            int point = _currentPoint + 1;
            // Each pass walks one lane or one connector, so 20 passes cover about ten lanes ahead.
            for (int i = 0; i < MaxLanesAhead; i++)
            {
                TSPoints[] points = connector == -1 ? lanes[lane].points : lanes[lane].connectors[connector].points;
                for (; point < points.Length; point++)
                {
                    yield return points[point];
                }
                // Later lanes and connectors are walked from their first point.
                point = 0;

                if (connector != -1)
                {
                    lane = lanes[lane].connectors[connector].nextLane;
                    connector = -1;
                }
                else if (lanes[lane].connectors.Length == 0)
                {
                    yield break;
                }
                else
                {
                    TSLaneConnector[] connectors = lanes[lane].connectors;
                    // At a junction the straight connector is taken, or the first one if none is
                    // straight.
                    connector = Math.Max(0, Array.FindIndex(connectors, c => c.direction == TSLaneConnector.Direction.Straight));
                }
            }
        }

        #endregion

        #region Traffic cars

        public void ClearTraffic()
        {
            if (_trafficSpawner == null) return;

            // The spawner's cars are handed back to it; cars spawned by the PI are destroyed.
            _trafficSpawner.RemoveAllCars();
            foreach (GameObject vehicle in _spawnedVehicles)
            {
                Destroy(vehicle);
            }
            _spawnedVehicles.Clear();
            if (OnTrafficCleared != null) OnTrafficCleared();
        }

        private void SetTrafficIntensity(float intensity)
        {
            string scenery;
            if (_trafficSpawner == null || !_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scenery)) return;

            var scenario = _configuration.OriginalSimParametersDB.GetParamByID("SCENARIO").Values.First(x => x.Value.Equals(scenery));
            // The amount is the total scaled by the clamped intensity, rounded; 40 cars at 0.25
            // gives 10. A scenario without traffic gets 0.
            _trafficSpawner.Amount = scenario.HasTraffic.Equals("1") ? Mathf.RoundToInt(_trafficSpawner.totalAmountOfCars * Mathf.Clamp(intensity, 0, 1)) : 0;
            // Below 0.1 the cars already on the road are removed at once.
            if (intensity < 0.1f)
            {
                ClearTraffic();
            }
            if (OnTrafficIntensityChanged != null) OnTrafficIntensityChanged(intensity);
            _contextService.ModifiedExerciseParameteres["TRAFFIC_INTENSITY"] = intensity.ToString("0.00");
        }

        private void SetTrafficIntensity()
        {
            string intensity;
            string scenery;
            if (_contextService.OriginalExerciseParameteres.TryGetValue("TRAFFIC_INTENSITY", out intensity)
                && _contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scenery))
            {
                // The exercise parameter is read in the invariant culture; a malformed value
                // throws.
                _trafficIntensity = float.Parse(intensity, CultureInfo.InvariantCulture);
                // Scales the current amount, not the total, so this is meant to run once, after
                // the cars are created.
                _trafficSpawner.Amount = Mathf.RoundToInt(_trafficSpawner.Amount * _trafficIntensity);
                if (OnTrafficIntensityChanged != null) OnTrafficIntensityChanged(_trafficIntensity);
            }
        }

        private void InitSpawner()
        {
            // Cleared so the spawner does not initialize itself again on Start.
            _trafficSpawner.initializeOnStart = false;
            _trafficSpawner.InitializeMe(_trafficVehicles);
        }

        private void CreateTrafficVehicles()
        {
            _carsContainer = new GameObject("TrafficCarsContainer");
            _maxVehiclePerType = new Dictionary<TrafficVehicleInfo.Id, int>();
            _totalCars = 0;
            foreach (TrafficSetting.AIVehicleProportion proportion in _trafficSetting.VehiclesIds)
            {
                // Each type's share is rounded down: 30 cars at 25% gives 7, so the sum can fall
                // short of the amount.
                int cars = Mathf.FloorToInt((_trafficSpawner.Amount * proportion.Proportion) / 100f);
                _maxVehiclePerType[proportion.Id] = cars;
                _totalCars += cars;
            }

            // With no cars to create, no callback would ever initialize the spawner, so it starts
            // here.
            if (_totalCars == 0)
            {
                InitSpawner();
                return;
            }

            foreach (KeyValuePair<TrafficVehicleInfo.Id, int> vehicleType in _maxVehiclePerType)
            {
                for (int i = 0; i < vehicleType.Value; i++)
                {
                    // Creation may finish later; OnVehicleCreated counts the arrivals.
                    FactoryService.Create(vehicleType.Key, OnVehicleCreated);
                }
            }
        }

        private void OnVehicleCreated(GameObject vehicle)
        {
            // New cars wait inactive in the container until the spawner or the PI places them.
            vehicle.SetActive(false);
            vehicle.transform.parent = _carsContainer.transform;
            _trafficVehicles.Add(vehicle);

            TrafficParticleEmmiter particles = vehicle.GetComponentInChildren<TrafficParticleEmmiter>();
            if (particles != null) particles.Initialize();

            // Equality, not greater-or-equal, so the spawner is initialized once, when the last
            // expected car arrives.
            if (_totalCars == _trafficVehicles.Count)
            {
                InitSpawner();
            }
        }

        private void LocalizeSpeeds()
        {
            TrafficSpeedsSetting trafficSpeeds = _configuration.GetSetting<TrafficSpeedsSetting>();
            Dictionary<int, int> speedDictionary = new Dictionary<int, int>();
            if (ObjectUtil.IsNotNull(trafficSpeeds))
            {
                foreach (var trafficSpeed in trafficSpeeds.speeds)
                {
                    // Add throws if the setting lists one speed id twice.
                    speedDictionary.Add(trafficSpeed.id, trafficSpeed.speed);
                }
            }

            foreach (TSLaneInfo lane in TsMainManager.lanes)
            {
                int speed;
                // Speeds missing from the setting keep the lane's own value.
                lane.localizedMaxSpeed = speedDictionary.TryGetValue((int)lane.maxSpeed, out speed) ? speed : (int)lane.maxSpeed;
            }
        }

        /// <summary> A traffic car waiting in the spawner's parking, of that lane vehicle type if given </summary>
        private GameObject ParkedCar(TSLaneInfo.VehicleType? vehicleType = null)
        {
            // A car is parked while inactive; the type matches if any of its type flags overlaps.
            return _trafficVehicles.FirstOrDefault(car => !car.activeSelf
                && (!vehicleType.HasValue || (car.GetComponent<TSTrafficAI>().myVehicleType & vehicleType.Value) != 0));
        }

        private void PlaceOnLane(GameObject car, int laneIndex)
        {
            TSPoints[] points = TsMainManager.lanes[laneIndex].points;
            car.transform.position = points[0].point;
            if (points.Length > 1)
            {
                car.transform.rotation = Quaternion.LookRotation(points[1].point - points[0].point);
            }
            // Puts the car at the lane's first point.
            SMKTrafficSpawner.SetOnLane(car, laneIndex, 0);
            car.SetActive(true);
        }

        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex)
        {
            TSTrafficAI entity;
            SpawnTrafficEntity(trafficentityType, laneindex, out entity);
        }

        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex, out TSTrafficAI entity)
        {
            entity = null;
            // Only a parked car of that type is used; none leaves the entity null and logs a
            // warning.
            GameObject car = ParkedCar(trafficentityType);
            if (car == null)
            {
                Debug.LogWarning(LogTag + " No parked traffic car of type " + trafficentityType);
                return;
            }
            PlaceOnLane(car, laneindex);
            entity = car.GetComponent<TSTrafficAI>();
        }

        public void SpawnTrafficEntity(TSTrafficAI vehicleAi, int laneindex)
        {
            PlaceOnLane(vehicleAi.gameObject, laneindex);
        }

        public IEnumerator<float> SpawnTrafficEntity(TrafficVehicleInfo.Id trafficentityType, int laneindex, CoroutineResult<TSTrafficAI> output)
        {
            GameObject created = null;
            // The factory may call back later; the coroutine waits frame by frame until it does.
            FactoryService.Create(trafficentityType, vehicle => created = vehicle);
            while (created == null)
            {
                yield return 0f;
            }

            created.transform.parent = _spawnedEntitiesContainer.transform;
            _spawnedVehicles.Add(created);
            PlaceOnLane(created, laneindex);
            output.Result = created.GetComponent<TSTrafficAI>();
        }

        public void ReleaseTrafficEntity(TSTrafficAI entity)
        {
            entity.transform.position = _unusedPosition;
            entity.gameObject.SetActive(false);
        }

        #endregion

        #region Obstacles

        public void SpawnAccidentByDifficulty(TDifficulty diff)
        {
            // A difficulty missing from the table throws KeyNotFoundException.
            SpawnAccidentByDistance(DistanceByDifficulty[diff]);
        }

        public void SpawnBrokenCarByDifficulty(TDifficulty diff)
        {
            SpawnBrokenCarByDistance(DistanceByDifficulty[diff]);
        }

        public void SpawnAccidentByDistance(float distance)
        {
            if (!IsUserOnNetwork()) return;
            if (SpawnAhead(_trafficSetting.CrashPrefab, distance) && OnSpawnAccident != null) OnSpawnAccident();
        }

        public void SpawnBrokenCarByDistance(float distance)
        {
            if (!IsUserOnNetwork()) return;
            if (SpawnAhead(_trafficSetting.BrokenCarPrefab, distance) && OnSpawnBrokenCar != null) OnSpawnBrokenCar();
        }

        public void SpawnVehicleByDistance(TVehicleType vType = TVehicleType.car, float distance = 10f)
        {
            if (!IsUserOnNetwork()) return;
            bool spawned;
            if (vType == TVehicleType.emergency)
            {
                // It comes behind the user vehicle, which has to give way to it.
                List<GameObject> emergencyCars = _trafficSetting.EmergencyCars;
                // A negative distance places it behind; SpawnAhead appends it to the spawned
                // vehicles, so it is the last one there.
                spawned = emergencyCars.Count > 0 && SpawnAhead(emergencyCars[Random.Range(0, emergencyCars.Count)], -distance);
                if (spawned) _emergencyCars.Add(_spawnedVehicles[_spawnedVehicles.Count - 1]);
            }
            else
            {
                // With no parked car, PlaceAhead gets null and places nothing.
                spawned = PlaceAhead(ParkedCar(), distance);
            }

            if (spawned && OnVehicledSpawned != null) OnVehicledSpawned(vType);
        }

        /// <summary> Spawns the vehicle where the user vehicle will be in that time at its speed </summary>
        public bool SpawnVehicleByTime(TVehicleType vType = TVehicleType.car, float time = 5f)
        {
            float speed = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleRigidbody>().SpeedInMeterPerSecond();
            // A standing or reversing vehicle spawns nothing. At 10 m/s and 5 s the vehicle goes
            // 50 m ahead.
            if (speed <= 0f)
            {
                return false;
            }
            SpawnVehicleByDistance(vType, speed * time);
            return true;
        }

        public void SpawnCrossingEntityByDifficulty(TCrossingEntityType cType = TCrossingEntityType.pedestrian, TDifficulty diff = TDifficulty.Easy)
        {
            SpawnCrossingEntityByDistance(cType, DistanceByDifficulty[diff]);
        }

        /// <summary> The entity starts beside the user's lane ahead of it, facing across the lane </summary>
        public void SpawnCrossingEntityByDistance(TCrossingEntityType cType = TCrossingEntityType.pedestrian, float distance = 50f)
        {
            if (!IsUserOnNetwork()) return;
            Vector3? position;
            Quaternion? rotation;
            GetPositionRelativeToUserVehicle(distance, out position, out rotation);
            // No entity is taken when the network ends before that distance.
            CrossingEntityMovement entity = position.HasValue ? TakeCrossingEntity(cType) : null;
            if (entity == null)
            {
                Debug.LogWarning(LogTag + " Cannot spawn a crossing " + cType + " at " + distance + " m");
                return;
            }

            entity.transform.SetParent(null);
            // 5 m to the right of the lane, turned 90° to the left so it faces across toward the
            // lane.
            entity.transform.SetPositionAndRotation(position.Value + rotation.Value * Vector3.right * CrossingSideDistance, rotation.Value * Quaternion.Euler(0f, -90f, 0f));
            entity.Active(_crossingEntitiesPool);
            if (OnCrossingEntitySpawned != null) OnCrossingEntitySpawned(cType);
        }

        /// <summary> A pooled crossing entity of that type, or a new one from the traffic setting's prefabs </summary>
        private CrossingEntityMovement TakeCrossingEntity(TCrossingEntityType cType)
        {
            // Only entities back in the pool are reused.
            CrossingEntityMovement entity = _crossingEntities.FirstOrDefault(e => e.Type == cType && e.transform.parent == _crossingEntitiesPool.transform);
            if (entity != null)
            {
                return entity;
            }

            GameObject prefab = _trafficSetting.CrossingEntities.FirstOrDefault(p => p.GetComponent<CrossingEntityMovement>().Type == cType);
            if (prefab == null)
            {
                return null;
            }
            // Injected once active: its injection starts its coroutine (a prefab that the container instantiates is
            // injected while inactive).
            entity = GameObject.Instantiate(prefab).GetComponent<CrossingEntityMovement>();
            _container.InjectGameObject(entity.gameObject);
            _crossingEntities.Add(entity);
            return entity;
        }

        public void ClearCrossingEntities()
        {
            foreach (CrossingEntityMovement entity in _crossingEntities)
            {
                // Pooled entities are already idle; only the ones out on the road are ended.
                if (entity.transform.parent != _crossingEntitiesPool.transform)
                {
                    entity.DestroyEntity();
                }
            }
            if (OnCrossingEntityCleared != null) OnCrossingEntityCleared();
        }

        /// <summary> Obstacles spawn on the user's lane: none while the user vehicle is not on the road network </summary>
        private bool IsUserOnNetwork()
        {
            if (_currentLaneInfo == null)
            {
                Debug.LogWarning(LogTag + " The user vehicle is not on the road network: nothing spawned");
                return false;
            }
            return true;
        }

        private bool SpawnAhead(GameObject prefab, float distance)
        {
            if (prefab == null)
            {
                return false;
            }
            GameObject spawned = _container.InstantiatePrefab(prefab);
            // False keeps the prefab's local transform; its world position is set right after.
            spawned.transform.SetParent(_spawnedEntitiesContainer.transform, false);
            if (!PlaceAhead(spawned, distance))
            {
                // A prefab that finds no node ahead is destroyed rather than left inside the
                // container.
                Destroy(spawned);
                return false;
            }
            _spawnedVehicles.Add(spawned);
            return true;
        }

        /// <summary> Places the vehicle on the user's lane at that distance (behind it if negative), a traffic car on its node </summary>
        private bool PlaceAhead(GameObject vehicle, float distance)
        {
            Quaternion rotation;
            TSPoints node = NodeAtDistance(distance, out rotation);
            if (vehicle == null || node == null)
            {
                Debug.LogWarning(LogTag + " Nothing to place at " + distance + " m ahead of the user vehicle");
                return false;
            }
            vehicle.transform.SetPositionAndRotation(node.point, rotation);
            // The vehicle is put on every lane whose points hold the node; a node on a connector
            // only gets the position.
            for (int lane = 0; lane < TsMainManager.lanes.Length; lane++)
            {
                int point = Array.IndexOf(TsMainManager.lanes[lane].points, node);
                if (point >= 0) SMKTrafficSpawner.SetOnLane(vehicle, lane, point);
            }
            vehicle.SetActive(true);
            return true;
        }

        /// <summary> A traffic car of the kind that the lane of the level crossing nearest to the user vehicle takes, on that lane </summary>
        public void SpawnTrainInLevelCrossing()
        {
            Vector3 user = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleTransform>().Position;
            // The nearest crossing by straight-line distance, whatever the road distance.
            LevelCrossingDescriptor crossing = FindObjectsOfType<LevelCrossingDescriptor>().OrderBy(c => Vector3.Distance(c.transform.position, user)).FirstOrDefault();
            if (crossing == null)
            {
                Debug.LogWarning(LogTag + " No level crossing to spawn a train at");
                return;
            }
            // A parked car of any type that lane allows.
            SpawnTrafficEntity(TsMainManager.lanes[crossing.lane].vehicleType, crossing.lane);
        }

        /// <summary> A traffic car on the user's lane ahead, to overtake </summary>
        public void SpawnVehicleForOvertaking(float obstacleDistance)
        {
            if (!IsUserOnNetwork()) return;
            if (PlaceAhead(ParkedCar(), obstacleDistance) && OnVehicleOvertakingSpawned != null) OnVehicleOvertakingSpawned();
        }

        /// <summary> A heavy traffic vehicle, a slow one, on the user's lane ahead </summary>
        public void SpawnSlowVehicle(float obstacleDistance)
        {
            if (!IsUserOnNetwork()) return;
            // With no parked heavy car nothing is placed.
            PlaceAhead(ParkedCar(TSLaneInfo.VehicleType.Heavy), obstacleDistance);
        }

        /// <summary> A row of traffic cars standing on the user's lane ahead </summary>
        public void CreateTrafficJam()
        {
            if (!IsUserOnNetwork()) return;
            int jammed = 0;
            for (; jammed < JamCars; jammed++)
            {
                GameObject car = ParkedCar();
                // The jam stops at the first car that cannot be placed; even a partial jam raises
                // the event.
                if (!PlaceAhead(car, JamDistance + jammed * JamGap)) break;
                car.GetComponent<TSTrafficAI>().Pause();
            }
            if (jammed > 0 && OnTrafficJamCreated != null) OnTrafficJamCreated();
        }

        #endregion
    }
}
