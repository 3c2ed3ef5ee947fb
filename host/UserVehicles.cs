// The user vehicles of the vehicle database asset, built in code (the vehicle assets, prefabs and 3D models, are not
// in the sources): the entry of the database (DataModelManager's user data) under the menu key that the exercise's
// VEHICLE_TYPE names, and its pieces (VehiclePiecesCollection): the root prefab of its physics vehicle with the
// project's vehicle components on Vehicle Physics Pro's controller, and a blank 3D model; its replay objects and its
// left mirror (ReplayObjects). The parts of a motor vehicle that the scene's services set up through injection (its
// perception, its sounds) are pieces of its collection that its root's PieceInstantiators have the vehicle factory
// instantiate (so they are injected) and hang from its physics vehicle: the copy of the root that the network spawns
// on the instructor post, which nothing injects, carries none of them.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDatabase.DataModel;
using VehicleFactory;

namespace TellaDor.Host
{
    public static class UserVehicles
    {
        public const string RigidTruck = "RIGID_TRUCK";

        // The rigid truck (ParamHelper's default VEHICLE_TYPE): a two-axle motor vehicle without trailers.
        public static void AddRigidTruck(GameObject databasePrefab)
        {
            databasePrefab.GetComponent<DataModelManager>().userData = new UserData();
            var user = AddUserVehicle(databasePrefab, "RigidTruck", RigidTruck);
            SceneServices.RigidTruckTelemetry(databasePrefab, user);

            var model = UnityHost.CreatePrefab("RigidTruckModel3D");
            model.AddComponent<NetworkIdentity>();
            ReplayObjects.RigidTruckModel(model);
            VehicleVisuals.RigidTruckLights(model);
            VehicleVisuals.RigidTruckModel(model);
            SceneServices.RigidTruckPivots(model);
            var pieces = databasePrefab.GetComponent<VehiclePiecesCollection>();
            pieces.UserVehicles = new List<UserVehiclePieceCollection> { new UserVehiclePieceCollection { id = user.id } };
            pieces.MotorVehicles = new List<MotorVehiclePieceCollection>
            {
                new MotorVehiclePieceCollection { id = user.motorVehicleId, rootPrefab = MotorVehicleRoot("RigidTruck"), model3DPrefab = model, rearviewPivotsPrefab = ReplayObjects.RigidTruckRearviewPivots() }
            };
            SceneServices.RigidTruckRightRearview(pieces.MotorVehicles[0].rootPrefab, pieces.MotorVehicles[0].rearviewPivotsPrefab);
            pieces.Trailers = new List<TrailerPieceCollection>();
        }

        // The root of a motor vehicle: the user vehicle (a pickup's, with a transfer case, or the plain motor user
        // vehicle; its behaviours find the vehicle's components), its network
        // identity and breakdowns, and the physics vehicle: VPP's controller with two axles, the project's
        // integration of it, the motor vehicle and its solver, fuel tank, sensors and input.
        internal static GameObject MotorVehicleRoot(string name, bool pickup = false)
        {
            var root = UnityHost.CreatePrefab(name);
            var userVehicle = pickup ? root.AddComponent<UserVehiclePickup>() : root.AddComponent<UserVehicleMotor>();
            var wrapper = root.AddComponent<GetComponentWrapper>();
            var behaviours = new global::Container();
            TellaDorHost.SetSerializedField(behaviours, "behavioursList", new BaseUserVehicleBehaviour[] { wrapper });
            TellaDorHost.SetSerializedField(userVehicle, "behaviours", behaviours);
            root.AddComponent<NetworkIdentity>();
            root.AddComponent<VehicleDynamics.Breakdown.BaseBreakdownController>();

            var controller = root.AddComponent<VehiclePhysics.VPVehicleController>();
            var axles = new List<VehiclePhysics.VPAxle>();
            for (var i = 0; i < 2; i++)
            {
                var axle = new VehiclePhysics.VPAxle();
                axle.leftWheel = Wheel(root, "Wheel" + i + "L");
                axle.rightWheel = Wheel(root, "Wheel" + i + "R");
                axles.Add(axle);
            }
            controller.axles = axles.ToArray();
            root.AddComponent<Rigidbody>();
            root.AddComponent<VPPIntegration>().vehicle = controller;
            root.AddComponent<VehicleSolver>().vehicleWrapper = root.AddComponent<VehicleDynamics.MotorVehicle>();
            TellaDorHost.SetSerializedField(root.AddComponent<VehicleDynamics.FuelTank>(), "fuel", ScriptableObject.CreateInstance<VehicleDynamics.Fuel>());
            root.AddComponent<VehicleDynamics.Sensor.SensorController>();
            root.AddComponent<VehicleDynamics.Input.MotorVehicleInput>();
            ReplayObjects.RigidTruckInterior(root);
            Vehicles.EquipTruck(root, controller);
            InfractionObjects.RigidTruckParts(root);
            SceneServices.Feedback(root);
            VehicleVisuals.MotorVehicleRoot(root);
            return root;
        }

        // A user vehicle of the database under its menu key, with its motor vehicle (without trailers), the telemetry
        // that the force-feedback device (Babel) gets (none), its HUD parameters and its allowed lanes.
        internal static UserVehicle AddUserVehicle(GameObject databasePrefab, string name, string menuKey)
        {
            var userData = databasePrefab.GetComponent<DataModelManager>().userData;
            var motor = userData.motorVehicles.Create();
            motor.name = name;
            var user = userData.userVehicles.Create();
            user.name = name;
            user.key = menuKey;
            user.motorVehicleId = motor.id;
            var toBabel = ScriptableObject.CreateInstance<TellaDor.Services.Telemetry.TelemetryToBabel>();
            toBabel.idsToSend = new List<int>();
            ObjectVariable(userData, user, "TelemetryToBabel", toBabel);
            // Its HUD configuration parameters (a heavy vehicle, for the off-road detector) and the lanes it may drive in
            // (its road sensor reads them): the heavy vehicles'.
            var parameters = ScriptableObject.CreateInstance<HUDConfigurationParametersData>();
            TellaDorHost.SetSerializedField(parameters, "_userVehicleType", TellaDor.Services.Infraction.UserVehicleType.Heavy);
            // The trucks have the driving aids of their parts on board (host/Vehicles.cs), which the Training Manager's
            // vehicle page offers for them.
            if (menuKey == RigidTruck || menuKey == Machinery.RampTruck)
            {
                foreach (var aid in new[] { "_aBS", "_aSR", "_eSP", "_speedLimiterOnBoard", "_cruiseSpeedOnBoard" })
                {
                    TellaDorHost.SetSerializedField(parameters, aid, true);
                }
            }
            ObjectVariable(userData, user, "HudConfigurationParameters", parameters);
            var allowed = ScriptableObject.CreateInstance<VehicleAllowedLanes>();
            allowed.allowedLanes = new List<TSLaneInfo.VehicleType> { TSLaneInfo.VehicleType.Heavy };
            ObjectVariable(userData, user, "VehicleAllowedLanes", allowed);
            return user;
        }

        // A database variable of kind Object, defined once, and its value for the item.
        internal static void ObjectVariable(UserData userData, ItemWithVariables item, string name, Object value)
        {
            var definition = userData.variables.GetByName(name);
            if (definition == null)
            {
                definition = userData.variables.Create(VariableDefinition.VariableType.Object);
                definition.name = name;
            }
            item.values.Write(definition, value);
        }

        private static readonly List<(GameObject Root, string Field, GameObject Piece)> Pieces = new List<(GameObject, string, GameObject)>();

        // A piece of the root's motor vehicle (the field of its piece collection), which a PieceInstantiator of the root
        // instantiates and hangs from its physics vehicle, or from the part of the root that the parent gives.
        internal static void Piece(GameObject root, string field, GameObject piece, GetTransform parent = null)
        {
            var instantiator = root.AddComponent<PieceInstantiator>();
            TellaDorHost.SetSerializedField(instantiator, "piece", new SerializableField { fieldName = field });
            TellaDorHost.SetSerializedField(instantiator, "getParent", parent ?? instantiator.PhysicParent);
            AddBehaviours(root, instantiator);
            Pieces.Add((root, field, piece));
        }

        // Behaviours of the root's user vehicle, after those it has (the first, its GetComponentWrapper).
        internal static void AddBehaviours(GameObject root, params BaseUserVehicleBehaviour[] added)
        {
            var field = typeof(BaseUserVehicle).GetField("behaviours", BindingFlags.Instance | BindingFlags.NonPublic);
            var behaviours = (Container)field.GetValue(root.GetComponent<BaseUserVehicle>()) ?? new Container();
            var list = ((BaseUserVehicleBehaviour[])typeof(Container).GetField("behavioursList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(behaviours)
                ?? new BaseUserVehicleBehaviour[0]).ToList();
            if (!list.OfType<GetComponentWrapper>().Any())
            {
                list.Insert(0, root.GetComponent<GetComponentWrapper>() ?? root.AddComponent<GetComponentWrapper>());
            }
            TellaDorHost.SetSerializedField(behaviours, "behavioursList", list.Concat(added).ToArray());
            field.SetValue(root.GetComponent<BaseUserVehicle>(), behaviours);
        }

        // The piece of the root's motor vehicle in that field.
        internal static GameObject PieceOf(GameObject root, string field)
        {
            return Pieces.Single(p => p.Root == root && p.Field == field).Piece;
        }

        // Once the database's vehicles are built, their pieces in their collections.
        public static void AddPieces(GameObject databasePrefab)
        {
            foreach (var pieces in databasePrefab.GetComponent<VehiclePiecesCollection>().MotorVehicles)
            {
                foreach (var piece in Pieces.Where(p => p.Root == pieces.rootPrefab))
                {
                    TellaDorHost.SetSerializedField(pieces, piece.Field, piece.Piece);
                }
            }
            Pieces.Clear();
        }

        private static VehiclePhysics.VPWheelCollider Wheel(GameObject root, string name)
        {
            var wheel = new GameObject(name);
            wheel.transform.SetParent(root.transform, false);
            return wheel.AddComponent<VehiclePhysics.VPWheelCollider>();
        }
    }
}
