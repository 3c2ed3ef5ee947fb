// The exercise checks that the product's assets hold, built in code as ProductFsms builds the other FSMs (see its
// header): PlayMaker FSMs of the project's sensor and infraction actions, each injected by a PlayMakerFsmInjector
// beside it with the container that instantiates it; and the scenery and vehicle parts that they read.
//
// The vehicle's sensors (a second FSM, "VehicleSensors", on the exercise's prefab, which ExerciseInstantiatorPlugin
// instantiates in the simulation scene): the user vehicle's and the environment's values stored in the FSM's
// variables every frame (speed, engine speed, engine, gearbox, brakes, retarder, breakdowns, lights and whether the
// daytime needs them, doors, controls, slope, grip, a collision), and the vehicle's events:
//   Driving -ENGINE_FAILURE-> EngineFailure (BreakdownEventStateAction of the engine's failure) -FIXED-> Driving
//   Driving -BREAKDOWN-> BrokenDown (OnBreakDown) -FIXED-> Driving (BreakdownRepairStateAction of any breakdown)
//   Driving -RESPAWNING-> Respawning (OnRespawnExtended) -RESPAWNED-> Driving
// and the environment's ("EnvironmentSensors", on the same prefab), which look at the weather once the exercise runs:
//   Weather -AQUAPLANING-> Aquaplaning (CheckAquaplaningModifier); Weather -RAINY-> Rain (CheckWeather) -HIGH->
//   HeavyRain (CheckWeatherIntensity); Weather -DRY-> Dry
//
// The infractions: one child of the Infractions prefab (which InfractionFactory instantiates when the infraction
// service initializes) each, its InfractionFSM with the infraction's id and category and the FSMs that judge it,
// whose Infraction actions set whether the user infringes (each start counts one infraction):
//   a rule with a check and its opposite, one FSM: Keeping (Infraction false) -INFRINGING-> Infringing (Infraction
//   true) -KEEPING-> Keeping: the reserved lane (UsingLaneReserved, UsingCorrectLane), the direction of the lane
//   (CheckVehicleDirection both ways);
//   a lane change without the blinker (CheckLaneChange, which tells while the change lasts): Watch -INFRINGING->
//   Infringing (Infraction true, for 5 s) -FINISHED-> Watch (Infraction false);
//   a check that tells each infraction once ("Check", which stays in its state, sends INFRACTION to the child's
//   "Infraction" FSM: Idle -INFRACTION-> Report (Infraction true) -FINISHED-> Clear (Infraction false) -FINISHED->
//   Idle): too slow for the road (GetSpeed, GetRoadSpeed, CheckVehicleSpeedInfraction), a cyclist passed too close
//   (CheckRespectCyclist); the snowplow's: salt spread without the emergency and rotating lights
//   (CheckEmergencyLightsSpreadingSalt), its blade down over an expansion joint (CheckExpansionJoints).
using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Perception;
using Perception.Awareness;
using Perception.Sensor;
using Perception.Stimulus;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.PlayMaker;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services.Infraction;
using TellaDor.Services.SceneryService;
using UnityEngine;
using VehicleDatabase.DataModel;
using VehicleDynamics.Breakdown;
using VehicleFactory;
using Id = VehicleDynamics.Breakdown.Id;

namespace TellaDor.Host
{
    public static partial class ProductFsms
    {
        public const string VehicleSensorsFsmName = "VehicleSensors";
        public const string EnvironmentSensorsFsmName = "EnvironmentSensors";

        private static PlayMakerFSM vehicleSensors;

        // The sensor FSMs on the exercise's prefab, beside its own FSM.
        public static void AddSensorFsms(GameObject exercisePrefab)
        {
            vehicleSensors = exercisePrefab.AddComponent<PlayMakerFSM>();
            vehicleSensors.Fsm = VehicleSensorsFsm(true);
            exercisePrefab.AddComponent<PlayMakerFSM>().Fsm = EnvironmentSensorsFsm();
        }

        // As the simulation scene loads, the vehicle's sensors of the exercise's vehicle (VEHICLE_TYPE): the doors'
        // (AreDoorsOpen) are a truck's, a bus's or a minibus's, which the motorcycle is not.
        public static void SetVehicleSensors()
        {
            string vehicle;
            Zenject.ProjectContext.Instance.Container.Resolve<IContextService>().OriginalExerciseParameteres.TryGetValue("VEHICLE_TYPE", out vehicle);
            if (vehicleSensors != null)
            {
                vehicleSensors.Fsm = VehicleSensorsFsm(vehicle != TwoWheelers.Motorcycle);
            }
        }

        private static Fsm VehicleSensorsFsm(bool doors)
        {
            var fsm = new FsmBuilder();
            var variables = new Dictionary<string, NamedVariable>();
            fsm.State("Driving", VehicleValues(variables, doors).Concat(new FsmStateAction[]
                {
                    Action<BreakdownEventStateAction>(a =>
                    {
                        a.BreakdownsToCheck = new[] { Id.EngineFailure };
                        a.BreakdownEvent = Event("ENGINE_FAILURE");
                    }),
                    Action<OnBreakDown>(a => a.Transition = Event("BREAKDOWN")),
                    Action<OnRespawnExtended>(a => a.OnStartSpawnEvent = Event("RESPAWNING"))
                }).ToArray(),
                "ENGINE_FAILURE", "EngineFailure", "BREAKDOWN", "BrokenDown", "RESPAWNING", "Respawning");
            fsm.State("BrokenDown", VehicleValues(variables, doors).Concat(new FsmStateAction[] { Repair() }).ToArray(), "FIXED", "Driving");
            fsm.State("EngineFailure", VehicleValues(variables, doors).Concat(new FsmStateAction[] { Repair() }).ToArray(), "FIXED", "Driving");
            fsm.State("Respawning", new FsmStateAction[] { Action<OnRespawnExtended>(a => a.OnCompletedSpawnEvent = Event("RESPAWNED")) }, "RESPAWNED", "Driving");
            return fsm.Build(VehicleSensorsFsmName, "Driving");
        }

        private static BreakdownRepairStateAction Repair()
        {
            return Action<BreakdownRepairStateAction>(a =>
            {
                a.BreakdownsToCheck = (Id[])Enum.GetValues(typeof(Id));
                a.BreakdownEvent = Event("FIXED");
            });
        }

        // The FSM's variable of that name (one object, whichever action stores into it).
        private static T Variable<T>(Dictionary<string, NamedVariable> variables, string name) where T : NamedVariable, new()
        {
            NamedVariable variable;
            if (!variables.TryGetValue(name, out variable))
            {
                variable = new T { Name = name };
                variables[name] = variable;
            }
            return (T)variable;
        }

        // The getters of the vehicle's and the environment's values, every frame, into the FSM's variables.
        private static IEnumerable<FsmStateAction> VehicleValues(Dictionary<string, NamedVariable> variables, bool doors)
        {
            Func<string, FsmFloat> Float = name => Variable<FsmFloat>(variables, name);
            Func<string, FsmBool> Bool = name => Variable<FsmBool>(variables, name);
            return new FsmStateAction[]
            {
                Action<GetSpeed>(a => { a.speedInKmPerHour = Float("Speed"); a.everyFrame = true; }),
                Action<GetSpeedInMeterPerSeconds>(a => { a.speedInKmPerHour = Float("SpeedMs"); a.everyFrame = true; }),
                Action<GetRpm>(a => { a.AngularSpeedInRpm = Float("Rpm"); a.everyFrame = true; }),
                Action<GetIDLErpm>(a => { a.AngularSpeedInRpm = Float("IdleRpm"); a.everyFrame = true; }),
                Action<IsEngineWorking>(a => { a.EngineWorking = Bool("EngineWorking"); a.everyFrame = true; }),
                Action<IsStalledMotor>(a => { a.IsStalled = Bool("Stalled"); a.everyFrame = true; }),
                Action<IsAutomaticGearboxAction>(a => { a.IsAutomaticGearbox = Bool("Automatic"); a.everyFrame = true; }),
                Action<IsNeutralGearActive>(a => { a.NeutralGear = Bool("Neutral"); a.everyFrame = true; }),
                Action<GetRearGear>(a => { a.IsRearGear = Bool("Reverse"); a.everyFrame = true; }),
                Action<HandBrakeActive>(a => { a.HanbrakeOn = Bool("Handbrake"); a.everyFrame = true; }),
                Action<GetRetarderLevel>(a => { a.RetarderLevel = Variable<FsmInt>(variables, "RetarderLevel"); a.everyFrame = true; }),
                Action<IsRetarderActive>(a => { a.retarderActive = Bool("RetarderActive"); a.everyFrame = true; }),
                Action<IsBrokenDown>(a => { a.BrokenDown = Bool("BrokenDown"); a.everyFrame = true; }),
                Action<IsABus>(a => { a.IsBus = Bool("IsBus"); a.everyFrame = true; }),
                Action<IsFifthWheelOpen>(a => { a.FifthWheelOpen = Bool("FifthWheelOpen"); a.everyFrame = true; }),
                Action<AreDrivingLightsOn>(a => { a.LightsOn = Bool("LightsOn"); a.everyFrame = true; }),
                Action<GetDayTimeLightsNeeded>(a => { a.LightsNeeded = Bool("LightsNeeded"); a.everyFrame = true; }),
                Action<GetInputStatus>(a => { a.status = Bool("Belt"); a.input = RewiredActions.Vehicle_Belt; a.everyFrame = true; }),
                Action<GetInputAxisStatus>(a => { a.status = Float("Throttle"); a.input = RewiredActions.Vehicle_Throttle; a.everyFrame = true; }),
                Action<GetEulerLocalRotationX>(a =>
                {
                    a.eulerRotationX = Float("Slope");
                    a.eulerRotationXNormalized = Float("SlopeNormalized");
                    a.everyFrame = true;
                }),
                Action<GetLeastRoadGrip>(a => { a.LeastRoadGrip = Float("Grip"); a.everyFrame = true; }),
                Action<GetRPMDynamicInfo>(a => { a.CurrentRPM = Float("CurrentRpm"); a.everyFrame = true; }),
                Action<AreDoorsOpen>(a => { a.DoorsOpen = Bool("DoorsOpen"); a.everyFrame = true; }),
                Action<OnCollision>(a => a.Collision = Bool("Collision"))
            }.Where(a => doors || !(a is AreDoorsOpen));
        }

        private static Fsm EnvironmentSensorsFsm()
        {
            var fsm = new FsmBuilder();
            fsm.State("Weather", new FsmStateAction[]
                {
                    Action<CheckAquaplaningModifier>(a => a.AquaplaningActiveEvent = Event("AQUAPLANING")),
                    Action<CheckWeather>(a => { a.WeathertoCheck = EnvironmentParams.TWeather.RAINY; a.TransitionEvent = Event("RAINY"); }),
                    Action<CheckAquaplaningModifier>(a => a.AquaplaningDisabledEvent = Event("DRY"))
                },
                "AQUAPLANING", "Aquaplaning", "RAINY", "Rain", "DRY", "Dry");
            fsm.State("Rain", new FsmStateAction[] { Action<CheckWeatherIntensity>(a => { a.IntensitytoCheck = EnvironmentParams.TIntensity.HIGH; a.TransitionEvent = Event("HIGH"); }) },
                "HIGH", "HeavyRain");
            fsm.State("HeavyRain", new FsmStateAction[0]);
            fsm.State("Aquaplaning", new FsmStateAction[0]);
            fsm.State("Dry", new FsmStateAction[0]);
            return fsm.Build(EnvironmentSensorsFsmName, "Weather");
        }

        // The infraction checks, children of the Infractions prefab.
        public static void AddInfractionChecks(GameObject infractionsPrefab)
        {

            var reserved = new FsmBuilder();
            reserved.State("Keeping", new FsmStateAction[] { Infraction(false), Action<UsingLaneReserved>(a => a.sendEvent = Event("INFRINGING")) }, "INFRINGING", "Infringing");
            reserved.State("Infringing", new FsmStateAction[] { Infraction(true), Action<UsingCorrectLane>(a => a.sendEvent = Event("KEEPING")) }, "KEEPING", "Keeping");
            InfractionChild(infractionsPrefab, InfractionId.DrivingLaneReserved, Category.Norma, reserved.Build("Check", "Keeping"));

            var direction = new FsmBuilder();
            direction.State("Keeping", new FsmStateAction[] { Infraction(false), Action<CheckVehicleDirection>(a =>
                {
                    a.isCorrectVehicleDirection.Value = true;
                    a.sendEvent = Event("INFRINGING");
                }) }, "INFRINGING", "Infringing");
            direction.State("Infringing", new FsmStateAction[] { Infraction(true), Action<CheckVehicleDirection>(a =>
                {
                    a.isCorrectVehicleDirection.Value = false;
                    a.sendEvent = Event("KEEPING");
                }) }, "KEEPING", "Keeping");
            InfractionChild(infractionsPrefab, InfractionId.DrivingInOppositeDirection, Category.Norma, direction.Build("Check", "Keeping"));

            var laneChange = new FsmBuilder();
            laneChange.State("Watch", new FsmStateAction[] { Infraction(false), Action<CheckLaneChange>(a => a.sendInfractionEvent = Event("INFRINGING")) }, "INFRINGING", "Infringing");
            laneChange.State("Infringing", new FsmStateAction[] { Infraction(true), Action<Wait>(a => a.time.Value = 5f) }, "FINISHED", "Watch");
            InfractionChild(infractionsPrefab, InfractionId.LaneChange, Category.Norma, laneChange.Build("Check", "Watch"));

            var speed = new FsmFloat { Name = "Speed" };
            var roadSpeed = new FsmFloat { Name = "RoadSpeed" };
            ReportedCheck(infractionsPrefab, InfractionId.TooSlow, Category.Efficiency, Speed(speed),
                Action<GetRoadSpeed>(a => { a.maxRoadSpeed = roadSpeed; a.everyFrame = true; }),
                Action<CheckVehicleSpeedInfraction>(a =>
                {
                    a.eventTarget = ToInfractionFsm();
                    a.vehicleSpeed = speed;
                    a.roadSpeed = roadSpeed;
                    a.minVehicleSpeed = 5f;
                    a.minRoadSpeed = 30f;
                    a.sendInfractionEvent = Event("INFRACTION");
                }));

            speed = new FsmFloat { Name = "Speed" };
            ReportedCheck(infractionsPrefab, InfractionId.RespectCyclist, Category.Security, Speed(speed), Action<CheckRespectCyclist>(a =>
            {
                a.eventTarget = ToInfractionFsm();
                a.vehicleSpeed = speed;
                a.minSpeed.Value = 10f;
                a.distance.Value = 1.5f;
                a.entityOffset.Value = 0.5f;
                a.sendInfractionEvent = Event("INFRACTION");
            }));

            speed = new FsmFloat { Name = "Speed" };
            ReportedCheck(infractionsPrefab, InfractionId.SpreadSaltWithoutEmergencyLights, Category.Security, Speed(speed), Action<CheckEmergencyLightsSpreadingSalt>(a =>
            {
                a.eventTarget = ToInfractionFsm();
                a.vehicleSpeed = speed;
                a.minVehicleSpeed = 5f;
                a.sendInfractionEvent = Event("INFRACTION");
            }));

            ReportedCheck(infractionsPrefab, InfractionId.HittingExpansionJoints, Category.Security, Action<CheckExpansionJoints>(a =>
            {
                a.eventTarget = ToInfractionFsm();
                a.negligibleShovelHeight = 0.05f;
                a.sendInfractionEvent = Event("INFRACTION");
            }));
        }

        // The vehicle's speed (km/h) into the variable, every frame.
        private static GetSpeed Speed(FsmFloat speed)
        {
            return Action<GetSpeed>(a => { a.speedInKmPerHour = speed; a.everyFrame = true; });
        }

        // A child whose "Check" FSM runs the actions in its one state, where they send each infraction to the child's
        // "Infraction" FSM.
        private static void ReportedCheck(GameObject infractionsPrefab, InfractionId id, Category category, params FsmStateAction[] actions)
        {
            var check = new FsmBuilder();
            check.State("Watch", actions);
            InfractionChild(infractionsPrefab, id, category, check.Build("Check", "Watch"), Reporter());
        }

        // The FSM of an InfractionFSM that reports each INFRACTION (or that event) that its checks send it as one
        // infraction.
        private static Fsm Reporter(string infraction = "INFRACTION")
        {
            var fsm = new FsmBuilder();
            fsm.State("Idle", new FsmStateAction[0], infraction, "Report");
            fsm.State("Report", new FsmStateAction[] { Infraction(true) }, "FINISHED", "Clear");
            fsm.State("Clear", new FsmStateAction[] { Infraction(false) }, "FINISHED", "Idle");
            return fsm.Build("Infraction", "Idle");
        }

        private static FsmEventTarget ToInfractionFsm()
        {
            return new FsmEventTarget { target = FsmEventTarget.EventTarget.GameObjectFSM, fsmName = new FsmString { Value = "Infraction" } };
        }

        private static TellaDor.PlayMaker.Actions.Infraction Infraction(bool infringing)
        {
            return Action<TellaDor.PlayMaker.Actions.Infraction>(a => a.isInfraction.Value = infringing);
        }

        // A child of the Infractions prefab: the infraction judged by its FSMs.
        private static void InfractionChild(GameObject infractionsPrefab, InfractionId id, Category category, params Fsm[] fsms)
        {
            var child = UnityHost.BuildAsset(() => new GameObject(id.ToString()));
            child.transform.SetParent(infractionsPrefab.transform, false);
            var infraction = child.AddComponent<InfractionFSM>();
            TellaDorHost.SetSerializedField(infraction, "id", id);
            TellaDorHost.SetSerializedField(infraction, "category", category);
            foreach (var fsm in fsms)
            {
                child.AddComponent<PlayMakerFSM>().Fsm = fsm;
            }
            child.AddComponent<PlayMakerFsmInjector>();
        }
    }

    // The scenery and the vehicle parts that the exercise checks read: Cityland (a scenery with traffic: a straight
    // road of two lanes, the left one a bus lane, a cyclist by the road, a bridge's expansion joint across the road);
    // the snowplow's plow and salt spreader; the perception of a motor vehicle's root, built once for each root (the
    // truck's and the snowplow's, from InfractionObjects.RigidTruckParts) (the road sensor fed by the traffic service's
    // lane events, the proximity, railway, power line and, on the snowplow, expansion joint sensors fed by what comes
    // within 30 m of the vehicle), and the lanes they may drive in.
    public static class ExerciseChecks
    {
        public const string Cityland = "Cityland";

        // The layers of the project's TagManager that the checks read.
        public const int UserVehicleLayer = 8;
        public const int TrafficLayer = 9;

        // The road: lanes along +x from x = -50 to 400, their points every 10 m; the right lane at z = 0, the bus
        // lane 3.5 m to its left.
        public const float LaneWidth = 3.5f;

        public static void Define()
        {
            UnityHost.AddLayer(UserVehicleLayer, "P_UserVehicle");
            UnityHost.AddLayer(TrafficLayer, "P_Traffic");
            UnityHost.AddScene(Cityland, BuildCityland);
        }

        // Cityland's settings: Testland's, and its traffic (no traffic cars).
        public static void SceneSettings(ScenesDataSetting scenesData)
        {
            var settingsField = typeof(ScenesDataModifier).GetField("_settings", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var settings = new List<ScenerySetting>((List<ScenerySetting>)settingsField.GetValue(scenesData.Setting[new ScenesDataKey(SceneryParams.TScenery.TESTLAND)]));
            var traffic = ScriptableObject.CreateInstance<TrafficSetting>();
            traffic.amount = 0;
            settings.Add(traffic);
            settingsField.SetValue(scenesData.Setting[new ScenesDataKey(SceneryParams.TScenery.CITYLAND)], settings);
        }

        // Cityland: its spawn zone (the first point on the right lane heading along it, the second heading against
        // it), its road network, a cyclist riding on the right edge of the road 100 m ahead and the expansion joint of a
        // bridge across the road 150 m ahead.
        private static void BuildCityland()
        {
            var zone = new GameObject("SpawnZone").AddComponent<SpawnZoneDescriptor>();
            var spawns = new[] { (new Vector3(0f, 0f, 0f), 90f), (new Vector3(200f, 0f, 0f), -90f) };
            for (var i = 0; i < spawns.Length; i++)
            {
                var point = new GameObject("SpawnPoint" + (i + 1)).AddComponent<SpawnPointDescriptor>();
                point.transform.SetParent(zone.transform, false);
                point.transform.SetPositionAndRotation(spawns[i].Item1, Quaternion.Euler(0f, spawns[i].Item2, 0f));
            }

            var network = new GameObject("TrafficNetwork").AddComponent<TSMainManager>();
            var right = Lane(0f, TSLaneInfo.VehicleType.Light | TSLaneInfo.VehicleType.Medium | TSLaneInfo.VehicleType.Heavy | TSLaneInfo.VehicleType.Bus);
            var bus = Lane(LaneWidth, TSLaneInfo.VehicleType.Bus);
            right.laneLinkLeft = 1;
            bus.laneLinkRight = 0;
            network.lanes = new[] { right, bus };
            Traffic.Cityland(network);
            SceneServices.Cityland(network);
            var points = network.lanes.SelectMany((lane, l) => lane.points.Select((p, i) => (Lane: l, Index: i, Point: p))).ToList();
            foreach (var point in points)
            {
                point.Point.nearbyPoints = points.Where(o => o.Point != point.Point && Vector3.Distance(o.Point.point, point.Point.point) < 12f)
                    .Select(o => new TSPoints.NearbyPoint { lane = o.Lane, pointIndex = o.Index }).ToArray();
            }

            var cyclist = new GameObject("Cyclist");
            cyclist.layer = TrafficLayer;
            cyclist.AddComponent<MultiTag>().AddTag(Tags.Bike);
            cyclist.AddComponent<BoxCollider>().size = new Vector3(1.8f, 1.7f, 0.6f);
            cyclist.transform.SetPositionAndRotation(new Vector3(100f, 0f, -2f), Quaternion.Euler(0f, 90f, 0f));

            var joint = new GameObject("ExpansionJoint");
            joint.AddComponent<MultiTag>().AddTag(Tags.ExpansionJoint);
            var jointCollider = joint.AddComponent<BoxCollider>();
            jointCollider.size = new Vector3(0.3f, 0.2f, 2f * LaneWidth);
            jointCollider.isTrigger = true;
            joint.AddComponent<RigidBodyObservable>();
            joint.transform.position = new Vector3(150f, 0f, LaneWidth / 2f);
        }

        // A lane of 50 km/h along +x at that z.
        private static TSLaneInfo Lane(float z, TSLaneInfo.VehicleType vehicles)
        {
            var lane = new TSLaneInfo { vehicleType = vehicles, maxSpeed = 50f };
            lane.points = Enumerable.Range(0, 46).Select(i => new TSPoints { point = new Vector3(-50f + 10f * i, 0f, z) }).ToArray();
            lane.StartingPoint = lane.points[0].point;
            lane.EndPoint = lane.points[lane.points.Length - 1].point;
            return lane;
        }

        // The parts of the user vehicles that the checks read.
        public static void AddVehicleParts(GameObject databasePrefab)
        {
            var database = databasePrefab.GetComponent<DataModelManager>().userData;
            var pieces = databasePrefab.GetComponent<VehiclePiecesCollection>();
            var snowPlow = database.userVehicles.First(u => u.key == SceneEnvironment.SnowPlow);
            var snowPlowRoot = pieces.GetMotorVehiclePieceCollection(snowPlow.motorVehicleId).rootPrefab;
            SnowPlowParts(snowPlowRoot);
            SwitchSensors(UserVehicles.PieceOf(snowPlowRoot, "perceptionPrefab").GetComponent<VehiclePerceptionController>(), TruckSensors.Concat(new[] { "expansionJointSensor" }).ToArray());
        }

        // The sensors on in the perception of each motor vehicle's root (the truck's, which the snowplow's shares): the
        // road and proximity sensors that the checks read, the railway and power line sensors that the infraction
        // detectors read (InfractionObjects), the priority sensor fed by the traffic service's signals (Traffic), the
        // proximity radar that the brake assistant device reads.
        public static readonly string[] TruckSensors = { "roadSensor", "proximitySensor", "railwaySensor", "powerLineSensor", "prioritySensor", "proximityRadarSensor" };

        // The snowplow's plow (a front plow of two blades, up at the start, 0.6 m of lift) and salt spreader (10 units
        // at full level), and their controls.
        private static void SnowPlowParts(GameObject root)
        {
            var plowObject = UnityHost.BuildAsset(() => new GameObject("Plow"));
            plowObject.transform.SetParent(root.transform, false);
            var plow = plowObject.AddComponent<VehicleDynamics.SnowPlow>();
            TellaDorHost.SetSerializedField(plow, "type", VehicleDynamics.SnowPlowType.Plow);
            TellaDorHost.SetSerializedField(plow, "liftLimits", new Vector2(-0.1f, 0.5f));
            TellaDorHost.SetSerializedField(plow, "forwardPos", 4.5f);
            TellaDorHost.SetSerializedField(plow, "snowDensity", 300f);
            foreach (var side in new[] { "leftBlade", "rightBlade" })
            {
                var blade = UnityHost.BuildAsset(() => new GameObject(side)).AddComponent<VehicleDynamics.Blade>();
                blade.transform.SetParent(plowObject.transform, false);
                TellaDorHost.SetSerializedField(blade, "turnLimits", new Vector2(0f, 45f));
                TellaDorHost.SetSerializedField(blade, "size", new Vector3(1.6f, 0.9f, 0.1f));
                TellaDorHost.SetSerializedField(plow, side, blade);
            }
            TellaDorHost.SetSerializedField(plow.saltSpreader, "maxSpread", 10f);
            TellaDorHost.SetSerializedField(plow.saltSpreader, "maxSpreadInput", 1f);
            root.AddComponent<VehicleDynamics.Input.SnowRemovalVehicleInput>().snowPlowInput.enabled = true;
        }

        // The perception of a vehicle's root (a piece that hangs from its physics vehicle), with those sensors on: its
        // consciousness, the traffic's awareness, the sight of what comes within 30 m (a trigger sphere on the default and
        // traffic layers) and the radar of the vehicles that stand within 100 m ahead (a trigger box that takes the
        // traffic layer); the root's body and the radar's box on the user vehicle's layer.
        public static void Perception(GameObject root, params string[] sensors)
        {
            root.layer = UserVehicleLayer;
            root.AddComponent<BoxCollider>().size = new Vector3(2.5f, 3.5f, 8f);
            var perception = UnityHost.CreatePrefab(root.name + "Perception");
            perception.layer = UserVehicleLayer;
            UserVehicles.Piece(root, "perceptionPrefab", perception);
            perception.AddComponent<ConsciousnessController>();
            SwitchSensors(perception.AddComponent<VehiclePerceptionController>(), sensors);
            perception.AddComponent<TrafficAwareness>();
            var sight = UnityHost.BuildAsset(() => new GameObject("SightAwareness")).AddComponent<ColliderAwareness>();
            sight.transform.SetParent(perception.transform, false);
            sight.radius = 30f;
            sight.layerMask = (1 << 0) | (1 << TrafficLayer);
            var radar = UnityHost.BuildAsset(() => new GameObject("RadarAwareness")).AddComponent<BoxColliderAwareness>();
            radar.transform.SetParent(perception.transform, false);
            radar.gameObject.layer = UserVehicleLayer;
            radar._stimulusType = StimulusBase.Type.Radar;
            radar.layerMask = 1 << TrafficLayer;
            radar.multiTags = new[] { Tags.ParkedVehicle, Tags.VehicleStoppedOnRoad, Tags.Bike };
        }

        // Those sensors of the perception on, the others off.
        private static void SwitchSensors(VehiclePerceptionController perception, params string[] sensors)
        {
            foreach (var field in typeof(VehiclePerceptionController).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Where(f => typeof(SensorBase).IsAssignableFrom(f.FieldType)))
            {
                ((SensorBase)field.GetValue(perception)).enabled = sensors.Contains(field.Name);
            }
        }
    }
}
