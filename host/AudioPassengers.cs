// The sounds of the user vehicles and the bus passengers, as the project's assets hold them (the vehicle prefabs, the
// scenes and the FSM assets are not in the sources):
// - the truck's scene audio managers, on an "Audio" piece that hangs from its physics vehicle (the motor vehicles' root
//   that the snowplow and the bus share), which the vehicle factory instantiates through the scene's container (so they
//   are injected) and which register in the scene audio service when they start; beside them, its horn as a PlayMaker
//   FSM of a Wwise action:
//     HornAudio: Quiet -HORN (the horn button)-> Horn (IgnitionPlaySoundStateAction: the horn while held) -RELEASED-> Quiet
//   and the layers of the ground, whose contacts make no collision sound;
// - the city bus of the vehicle database (VEHICLE_TYPE CITY_BUS, IsBus): the truck's physics vehicle with two doors
//   and their controls, its passenger places and aisle graphs, and the perception of the bus stops (a bus stop sensor
//   and the awareness of the stops ahead);
// - Testland's two bus stops (their waiting and getting-off places, the stop's area, the lane's direction), the
//   passengers' prefab (the passenger factory with the models it loads and the passenger logic, the passengers
//   service and its managers) that PassengerFactoryInstaller binds in the simulation scene;
// - for a product whose scene list names the passengers service (SB), a third FSM on the exercise's prefab:
//     BusStops: Driving -REQUEST (AnyPassengerRequest)-> Requested (BusStopSelected) -ENTER (EnterBusStop)-> AtBusStop
//     (CheckStopPosition, BusStopRequieresRamp) -CORRECT-> Stopped, -INCORRECT-> WrongPosition -EXIT (ExitBusStop)->
//     Driving; Stopped -FLOW (PassengersFlowStart: getting off or on)-> Flow -BOARDED (PassengersFlowEnd), CLEARED
//     (ClearPassengerRequests)-> Driving; Flow -MOVING (the bus moves while the passengers flow)-> Moving -CLEARED->
//     Driving; Requested -CLEARED (the requests are released)-> Driving. Entering Moving and WrongPosition broadcasts
//     PASSENGER_BUS_ERROR and BUS_BAD_POSITION to the infraction FSMs of the Infractions prefab (its children
//     PassengerBusError and BusBadPosition, whose "Infraction" FSM counts each, as the exercise checks' reporters do).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Perception;
using Perception.Awareness;
using Perception.Sensor;
using TellaDor.Configuration;
using TellaDor.PlayMaker;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using TellaDor.Services.Audio;
using TellaDor.Services.Audio.Managers;
using TellaDor.Services.Infraction;
using TellaDor.Services.Passengers;
using TellaDor.Services.Passengers.Managers;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDatabase.DataModel;
using VehicleDynamics;
using VehicleDynamics.Input;
using VehicleFactory;
using Zenject;

namespace TellaDor.Host
{
    public static class VehicleAudio
    {
        // The layers of the ground (the project's settings), whose contacts are no collision for the collision sounds.
        public const int GroundLayer = 20;
        public const int GroundTerrainLayer = 21;
        public const int SandTerrainLayer = 22;

        public static void Define()
        {
            UnityHost.AddLayer(GroundLayer, "P_Ground");
            UnityHost.AddLayer(GroundTerrainLayer, "P_GroundTerrain");
            UnityHost.AddLayer(SandTerrainLayer, "P_SandTerrain");
        }

        // The truck's audio managers: its engine, ignition and retarder (TruckIgnitionAudioManager), the cabin, the
        // collisions and the grinding of a wrong gear; and its horn's FSM.
        public static void EquipTruck(GameObject root)
        {
            var audio = UnityHost.CreatePrefab("Audio");
            UserVehicles.Piece(root, "audioPrefab", audio);
            audio.AddComponent<TruckIgnitionAudioManager>();
            audio.AddComponent<VehicleInteriorAudioManager>();
            audio.AddComponent<VehicleCollisionAudioManager>();
            audio.AddComponent<VehicleWrongGearAudioManager>();
            TyreWiperAudio.Equip(audio);
            audio.AddComponent<PlayMakerFSM>().Fsm = ProductFsms.HornAudioFsm();
            audio.AddComponent<PlayMakerFsmInjector>();
        }
    }

    public static class BusStops
    {
        // The layer of the bus stops' areas (BusStopManager puts them on it), which the bus's awareness sees.
        public const int ObstacleLayer = 23;

        // The passenger models that the passenger factory loads (by name, from the bundles).
        public static readonly string[] PassengerModels = { "Passengers/MalePassenger", "Passengers/FemalePassenger", "Passengers/ElderlyMalePassenger" };

        // The handicapped passengers' wheelchair (a blank placeholder: its art is not in the sources), a replay object.
        private static GameObject wheelchair;

        public static void Define()
        {
            UnityHost.AddLayer(ObstacleLayer, "P_Obstacle");
            foreach (var model in PassengerModels)
            {
                ReplayObjects.PassengerModel(UnityHost.CreatePrefab(model.Substring(model.IndexOf('/') + 1)), model);
            }
            wheelchair = UnityHost.CreatePrefab("Wheelchair");
            ReplayObjects.Register(wheelchair, "3a4b5c6d7e8f4a1b9c2d3e4f5a6b7c8d", "Passengers/Wheelchair");
        }

        // Testland's bus stops, 4 m right of the road of the spawn points (which runs along +x): at x 200 and 400.
        public static void Build()
        {
            Stop("BusStop1", new Vector3(200f, 0f, -49f));
            Stop("BusStop2", new Vector3(400f, 0f, -49f));
        }

        // A bus stop: two places to wait for the bus (one for a handicapped passenger) and two to get off at, its area
        // (Area/Collider: BusStopManager makes its trigger) and the lane's direction.
        private static void Stop(string name, Vector3 position)
        {
            var stop = new GameObject(name).AddComponent<BusStopPassengersDescriptor>();
            stop.transform.SetPositionAndRotation(position, Quaternion.Euler(0f, 90f, 0f));
            stop.Direction = Child(stop.transform, "Direction", Vector3.zero).transform;
            stop.busStopCollider = Child(Child(stop.transform, "Area", Vector3.zero).transform, "Collider", new Vector3(-2f, 0f, 6f)).transform;
            stop.propPassengers = new List<PlaceDescriptor>();
            stop.boardPassengers = new List<PlaceDescriptor>
            {
                Place(stop.transform, new Vector3(-3f, 0f, 1f), Pose.Stand, PassengerType.Common),
                Place(stop.transform, new Vector3(-3f, 0f, 2f), Pose.Stand, PassengerType.Handicapped)
            };
            stop.unboardPassengers = new List<PlaceDescriptor>
            {
                Place(stop.transform, new Vector3(-5f, 0f, -2f), Pose.Stand, PassengerType.Common),
                Place(stop.transform, new Vector3(-5f, 0f, -1f), Pose.Stand, PassengerType.Common)
            };
        }

        private static GameObject Child(Transform parent, string name, Vector3 localPosition)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent, false);
            child.transform.localPosition = localPosition;
            return child;
        }

        internal static PlaceDescriptor Place(Transform parent, Vector3 localPosition, Pose pose, PassengerType type)
        {
            var place = Child(parent, "Place", localPosition).AddComponent<PlaceDescriptor>();
            place.pose = pose;
            place.Type = type;
            return place;
        }

        // The simulation scene's PassengerFactoryInstaller and its prefab: the passenger factory (its passenger logic,
        // common and handicapped, the names of the models it loads and the wheelchair), the passengers service and its
        // managers.
        public static void AddInstaller(GameObject contextObject, SceneContext context)
        {
            var prefab = TellaDorHost.Prefab<PassengerFactoryService>("PassengerFactoryService");
            var factory = prefab.GetComponent<PassengerFactoryService>();
            TellaDorHost.SetSerializedField(factory, "commonLogic", PassengerLogic("CommonPassenger", PassengerType.Common));
            TellaDorHost.SetSerializedField(factory, "handicappedLogic", PassengerLogic("HandicappedPassenger", PassengerType.Handicapped));
            factory._passengerNames = PassengerModels.ToList();
            factory._wheelChair = wheelchair;
            prefab.AddComponent<BasicPassengersService>();
            prefab.AddComponent<BusStopManager>();
            prefab.AddComponent<TellaDor.Services.Passengers.BusPassengers>();
            prefab.AddComponent<BusStopPassengersManager>();

            var installer = contextObject.AddComponent<PassengerFactoryInstaller>();
            TellaDorHost.SetSerializedField(installer, "_passengerFactoryService", prefab);
            context.Installers.Add(installer);
        }

        private static Passenger PassengerLogic(string name, PassengerType type)
        {
            var prefab = UnityHost.CreatePrefab(name);
            var passenger = prefab.AddComponent<Passenger>();
            TellaDorHost.SetSerializedField(passenger, "type", type);
            return passenger;
        }
    }

    public static partial class ProductFsms
    {
        public const string CityBus = "CITY_BUS";

        // The city bus: a user vehicle of the database that is a bus (in the bus lanes), with the truck's physics vehicle.
        public static void AddCityBus(GameObject databasePrefab)
        {
            var userData = databasePrefab.GetComponent<DataModelManager>().userData;
            var user = UserVehicles.AddUserVehicle(databasePrefab, "CityBus", CityBus);
            var allowed = ScriptableObject.CreateInstance<VehicleAllowedLanes>();
            allowed.allowedLanes = new List<TSLaneInfo.VehicleType> { TSLaneInfo.VehicleType.Bus };
            UserVehicles.ObjectVariable(userData, user, "VehicleAllowedLanes", allowed);
            var isBus = userData.variables.Create(VariableDefinition.VariableType.Bool);
            isBus.name = "IsBus";
            user.values.Write(isBus, true);
            var aisle = AisleGraph();
            UserVehicles.ObjectVariable(userData, user, "CommonGraph", aisle);
            UserVehicles.ObjectVariable(userData, user, "HandicappedGraph", aisle);

            var root = UserVehicles.MotorVehicleRoot("CityBus");
            var doors = new DoorCollection();
            TellaDorHost.SetSerializedField(doors, "doors", new[] { Door(root, "FrontDoor", new Vector3(1.3f, 1f, 4.5f)), Door(root, "RearDoor", new Vector3(1.3f, 1f, -1f)) });
            TellaDorHost.SetSerializedField(root.GetComponent<VehicleDynamics.MotorVehicle>(), "doors", doors);
            root.GetComponent<MotorVehicleInput>().doorsInput.enabled = true;

            // Its places: three seats and a standing place, and the handicapped passenger's place.
            var places = UnityHost.BuildAsset(() => new GameObject("Passengers")).AddComponent<PassengersDescriptor>();
            places.transform.SetParent(root.transform, false);
            places.propPassengers = new List<PlaceDescriptor>();
            places.unboardPassengers = new List<PlaceDescriptor>();
            places.boardPassengers = UnityHost.BuildAsset(() => new List<PlaceDescriptor>
            {
                BusStops.Place(places.transform, new Vector3(-0.6f, 1f, -3f), Pose.Sit, PassengerType.Common),
                BusStops.Place(places.transform, new Vector3(-0.6f, 1f, -2f), Pose.Sit, PassengerType.Common),
                BusStops.Place(places.transform, new Vector3(-0.6f, 1f, -1f), Pose.Sit, PassengerType.Common),
                BusStops.Place(places.transform, new Vector3(0f, 1f, 1f), Pose.Stand, PassengerType.Common),
                BusStops.Place(places.transform, new Vector3(0.6f, 1f, 2f), Pose.Sit, PassengerType.Handicapped)
            });

            // The perception of its root (InfractionObjects) with the bus stop sensor on, and the awareness of the stops.
            var perception = UserVehicles.PieceOf(root, "perceptionPrefab");
            ((SensorBase)typeof(VehiclePerceptionController).GetField("busStopSensor", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(perception.GetComponent<VehiclePerceptionController>())).enabled = true;
            var busStops = UnityHost.BuildAsset(() => new GameObject("BusStopAwareness")).AddComponent<BusStopAwareness>();
            busStops.transform.SetParent(perception.transform, false);
            busStops.layerMask = 1 << BusStops.ObstacleLayer;

            var model = UnityHost.CreatePrefab("CityBusModel3D");
            model.AddComponent<NetworkIdentity>();
            model.AddComponent<VehicleMeshDescriptor>().mainSkinnedMesh = model.AddComponent<SkinnedMeshRenderer>();
            UnityHost.BuildAsset(() => new GameObject("Lights")).AddComponent<VehicleLightsDescriptor>().transform.SetParent(model.transform, false);
            ReplayObjects.MachineModel(model);
            SceneServices.RigidTruckPivots(model);
            var pieces = databasePrefab.GetComponent<VehiclePiecesCollection>();
            pieces.UserVehicles.Add(new UserVehiclePieceCollection { id = user.id });
            pieces.MotorVehicles.Add(new MotorVehiclePieceCollection { id = user.motorVehicleId, rootPrefab = root, model3DPrefab = model, rearviewPivotsPrefab = ReplayObjects.RigidTruckRearviewPivots() });
        }

        // The aisle of the bus, from the back to the front door (its exit).
        private static PathFinding.GraphAsset AisleGraph()
        {
            var asset = ScriptableObject.CreateInstance<PathFinding.GraphAsset>();
            asset.graph.nodes.AddRange(new[] { new Vector3(0f, 1f, -3f), new Vector3(0f, 1f, 0f), new Vector3(0f, 1f, 3.5f), new Vector3(1.3f, 0.5f, 4.5f) });
            for (var i = 0; i < 3; i++)
            {
                asset.graph.edges.Add(new PathFinding.Graph.Edge { from = i, to = i + 1 });
            }
            asset.graph.exitNode = 3;
            return asset;
        }

        private static Door Door(GameObject root, string name, Vector3 localPosition)
        {
            var door = new Door();
            var doorTransform = UnityHost.BuildAsset(() => new GameObject(name)).transform;
            doorTransform.SetParent(root.transform, false);
            doorTransform.localPosition = localPosition;
            TellaDorHost.SetSerializedField(door, "doorTransform", doorTransform);
            return door;
        }

        // The horn's FSM (see the header).
        internal static Fsm HornAudioFsm()
        {
            var horn = new FsmBuilder();
            var pressed = new FsmBool { Name = "Horn" };
            horn.State("Quiet", new FsmStateAction[] { ButtonHeld(pressed, RewiredActions.Vehicle_Horn), Test(pressed, "HORN", null) }, "HORN", "Horn");
            horn.State("Horn", new FsmStateAction[] { Action<IgnitionPlaySoundStateAction>(a => a.startAudioId.Value = AudioConstants.Event.Horn_On.Name), ButtonHeld(pressed, RewiredActions.Vehicle_Horn), Test(pressed, null, "RELEASED") },
                "RELEASED", "Quiet");
            return horn.Build("HornAudio", "Quiet");
        }

        // Whether the user holds the button of the Rewired action, every frame.
        private static GetInputStatus ButtonHeld(FsmBool pressed, int action)
        {
            return Action<GetInputStatus>(a => { a.status = pressed; a.input = action; a.everyFrame = true; });
        }

        private static BoolTest Test(FsmBool value, string isTrue, string isFalse)
        {
            return Action<BoolTest>(a =>
            {
                a.boolVariable = value;
                a.isTrue = isTrue == null ? null : Event(isTrue);
                a.isFalse = isFalse == null ? null : Event(isFalse);
                a.everyFrame = true;
            });
        }

        // The bus stops' FSM (see the header) on the exercise's prefab of a product whose scene list names the passengers
        // service.
        public static void AddBusStopsFsm(IProductModel product, GameObject exercisePrefab)
        {
            if (product.SceneInitializationOrder == null || !product.SceneInitializationOrder.Contains(typeof(IPassengersService)))
            {
                return;
            }

            var fsm = new FsmBuilder();
            var busStop = fsm.Object("BusStop");
            fsm.State("Driving", new FsmStateAction[] { Action<AnyPassengerRequest>(a => a.TransitionEvent = Event("REQUEST")) }, "REQUEST", "Requested");
            fsm.State("Requested", new FsmStateAction[]
                {
                    Action<BusStopSelected>(a => { a.isBusStopSelected = new FsmBool { Name = "BusStopSelected" }; a.everyFrame = true; }),
                    Action<EnterBusStop>(a => { a.EnterBusStopEvent = Event("ENTER"); a.BusStopSelected = busStop; }),
                    Action<ClearPassengerRequests>(a => a.ClearRequestsEvent = Event("CLEARED"))
                },
                "ENTER", "AtBusStop", "CLEARED", "Driving");
            fsm.State("AtBusStop", new FsmStateAction[]
                {
                    Action<BusStopRequieresRamp>(a => a.requieresRamp = new FsmBool { Name = "RampRequired" }),
                    Action<CheckStopPosition>(a =>
                    {
                        a.CorrectEvent = Event("CORRECT");
                        a.IncorrectEvent = Event("INCORRECT");
                        a.CorrectBusStopPosition = new FsmBool { Name = "CorrectPosition" };
                    })
                },
                "CORRECT", "Stopped", "INCORRECT", "WrongPosition");
            fsm.State("WrongPosition", new FsmStateAction[] { Broadcast("BUS_BAD_POSITION"), ExitStop(busStop) }, "EXIT", "Driving");
            fsm.State("Stopped", new[] { PassengerType.Common, PassengerType.Handicapped }
                .SelectMany(type => new FsmStateAction[]
                {
                    Action<PassengersFlowStart>(a => { a.FlowStartedEvent = Event("FLOW"); a.passengerEvent = PassengerEvent.StopRequest; a.passengerType = type; }),
                    Action<PassengersFlowStart>(a => { a.FlowStartedEvent = Event("FLOW"); a.passengerEvent = PassengerEvent.StartRequest; a.passengerType = type; })
                }).Concat(new FsmStateAction[] { ExitStop(busStop) }).ToArray(),
                "FLOW", "Flow", "EXIT", "Driving");
            fsm.State("Flow", new FsmStateAction[]
                {
                    Action<PassengersFlowEnd>(a =>
                    {
                        a.FlowFinishedEvent = Event("BOARDED");
                        a.InfractionEvent = Event("MOVING");
                        a.passengerEvent = PassengerEvent.StartRequest;
                    }),
                    Action<ClearPassengerRequests>(a => a.ClearRequestsEvent = Event("CLEARED"))
                },
                "BOARDED", "Driving", "CLEARED", "Driving", "MOVING", "Moving");
            fsm.State("Moving", new FsmStateAction[] { Broadcast("PASSENGER_BUS_ERROR"), Action<ClearPassengerRequests>(a => a.ClearRequestsEvent = Event("CLEARED")) },
                "CLEARED", "Driving");
            exercisePrefab.AddComponent<PlayMakerFSM>().Fsm = fsm.Build("BusStops", "Driving");
        }

        // The bus stops' infractions, children of the Infractions prefab: each counts the error that the bus stops' FSM
        // broadcasts.
        public static void AddBusStopInfractionChecks(GameObject infractionsPrefab)
        {
            InfractionChild(infractionsPrefab, InfractionId.PassengerBusError, Category.Security, Reporter("PASSENGER_BUS_ERROR"));
            InfractionChild(infractionsPrefab, InfractionId.BusBadPosition, Category.Norma, Reporter("BUS_BAD_POSITION"));
        }

        // Sends the event to every FSM (PlayMaker's Send Event to all).
        private static SendEvent Broadcast(string name)
        {
            return Action<SendEvent>(a => { a.eventTarget = new FsmEventTarget { target = FsmEventTarget.EventTarget.BroadcastAll }; a.sendEvent = Event(name); });
        }

        private static ExitBusStop ExitStop(FsmObject busStop)
        {
            return Action<ExitBusStop>(a => { a.ExitBusStopEvent = Event("EXIT"); a.BusStopSelected = busStop; });
        }
    }
}
