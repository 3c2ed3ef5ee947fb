// The parts of the user vehicles that their assets hold (the vehicle prefabs are not in the sources), set on the root
// of a motor vehicle as its prefab sets them: VPP's engine, gearbox and wheels of a truck, the fuel tank with its diesel,
// the speed devices (speed control, rabbit/turtle mode, retarder, brake assistant), the wind's drag, the breakdowns
// that the vehicle can suffer, and the input modules of its controls enabled on their Rewired actions (pedals, steering
// wheel, key, gear lever, speed-control lever, aids buttons, the breakdown buttons and the rabbit/turtle switch); and the
// physic environment's wind.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDatabase.DataModel;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehicleDynamics.Input;
using VehicleFactory;
using VehiclePhysics;

namespace TellaDor.Host
{
    public static class Vehicles
    {
        public const string TractorTrailer = "MERCEDES_ACTROS_TRAILER";

        // The tractor unit with its semi-trailer (MERCEDES_ACTROS_TRAILER, the vehicle that the training server's vehicle
        // numbers stand for): a motor vehicle built as the truck, with its fifth wheel's breakdown, and a two-axle trailer
        // hitched behind it.
        public static void AddTractorTrailer(GameObject databasePrefab)
        {
            var userData = databasePrefab.GetComponent<DataModelManager>().userData;
            var user = UserVehicles.AddUserVehicle(databasePrefab, "MercedesActros", TractorTrailer);
            var trailer = userData.trailers.Create();
            trailer.name = "SemiTrailer";
            user.AddTrailer(trailer.id);

            var pieces = databasePrefab.GetComponent<VehiclePiecesCollection>();
            pieces.UserVehicles.Add(new UserVehiclePieceCollection { id = user.id });
            var tractor = UserVehicles.MotorVehicleRoot("MercedesActros");
            AddBreakdown(tractor, new FifthWheelBroken());
            pieces.MotorVehicles.Add(new MotorVehiclePieceCollection { id = user.motorVehicleId, rootPrefab = tractor, model3DPrefab = TruckModel("MercedesActrosModel3D"), rearviewPivotsPrefab = ReplayObjects.RigidTruckRearviewPivots() });
            pieces.Trailers.Add(new TrailerPieceCollection { id = trailer.id, rootPrefab = TrailerRoot("SemiTrailer"), model3DPrefab = Model3D("SemiTrailerModel3D") });
        }

        public const string Pickup = "PICKUP_4X4";

        // A pickup: a motor vehicle built as the truck, on the root of a pickup user vehicle (the motor vehicle makes its
        // transfer case), with the input of its transfer levers, differential lock and chains, and the truck's
        // breakdowns with its transmission's.
        public static void AddPickup(GameObject databasePrefab)
        {
            var user = UserVehicles.AddUserVehicle(databasePrefab, "Pickup", Pickup);
            var root = UserVehicles.MotorVehicleRoot("Pickup", pickup: true);
            root.AddComponent<PickupInput>().pickup4x4Input.enabled = true;
            AddBreakdown(root, new TransmissionBroken());
            var pieces = databasePrefab.GetComponent<VehiclePiecesCollection>();
            pieces.UserVehicles.Add(new UserVehiclePieceCollection { id = user.id });
            pieces.MotorVehicles.Add(new MotorVehiclePieceCollection { id = user.motorVehicleId, rootPrefab = root, model3DPrefab = TruckModel("PickupModel3D"), rearviewPivotsPrefab = ReplayObjects.RigidTruckRearviewPivots() });
        }

        // One more breakdown of the vehicle, after the truck's.
        private static void AddBreakdown(GameObject root, Breakdown breakdown)
        {
            var breakdowns = typeof(BaseBreakdownController).GetField("breakdowns", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            ((List<Breakdown>)breakdowns.GetValue(root.GetComponent<BaseBreakdownController>())).Add(breakdown);
        }

        // The pickup's dashboard: its 4x4 indicators (the transfer's 2H/4H/4L, the driven wheels, the differential's locks
        // and its warning light).
        public static GameObject PickupDashboard()
        {
            var dashboard = Hud.Panel(null, "PickupDashboard");
            Hud.ImagesPanel<TellaDor.HUD.HDES_PP_Indicators>(dashboard, "PickupIndicators");
            return dashboard;
        }

        // How far behind the tractor's root the semi-trailer's root stands, its kingpin on the tractor's fifth wheel.
        public const float TrailerHitchDistance = 9f;

        // The root of a trailer, at its hitch behind the tractor: its user vehicle, network identity and breakdowns, and
        // its physics vehicle (VPP's controller with two axles and no engine, the project's integration of it and the
        // trailer, with no doors).
        private static GameObject TrailerRoot(string name)
        {
            var root = UnityHost.CreatePrefab(name);
            root.transform.localPosition = new Vector3(0f, 0f, -TrailerHitchDistance);
            var userVehicle = root.AddComponent<BaseUserVehicle>();
            var behaviours = new global::Container();
            TellaDorHost.SetSerializedField(behaviours, "behavioursList", new BaseUserVehicleBehaviour[] { root.AddComponent<GetComponentWrapper>() });
            TellaDorHost.SetSerializedField(userVehicle, "behaviours", behaviours);
            root.AddComponent<NetworkIdentity>();
            root.AddComponent<BaseBreakdownController>();

            var controller = root.AddComponent<VPVehicleController>();
            var axles = new List<VPAxle>();
            for (var i = 0; i < 2; i++)
            {
                var left = new GameObject("Wheel" + i + "L");
                left.transform.SetParent(root.transform, false);
                var right = new GameObject("Wheel" + i + "R");
                right.transform.SetParent(root.transform, false);
                axles.Add(new VPAxle { leftWheel = left.AddComponent<VPWheelCollider>(), rightWheel = right.AddComponent<VPWheelCollider>() });
            }
            controller.axles = axles.ToArray();
            root.AddComponent<Rigidbody>();
            root.AddComponent<VPPIntegration>().vehicle = controller;
            var trailer = root.AddComponent<VehicleDynamics.Trailer>();
            TellaDorHost.SetSerializedField(trailer, "doors", new DoorCollection());
            root.AddComponent<VehicleSolver>().vehicleWrapper = trailer;
            TrailerStability.TrailerRoot(root);
            return root;
        }

        // A model as the rigid truck's (its mesh, lights and camera pivots), not registered as the truck's replay object.
        private static GameObject TruckModel(string name)
        {
            var model = Model3D(name);
            model.AddComponent<VehicleMeshDescriptor>().mainSkinnedMesh = model.AddComponent<SkinnedMeshRenderer>();
            UnityHost.BuildAsset(() => new GameObject("Lights")).AddComponent<VehicleLightsDescriptor>().transform.SetParent(model.transform, false);
            SceneServices.RigidTruckPivots(model);
            return model;
        }

        private static GameObject Model3D(string name)
        {
            var model = UnityHost.CreatePrefab(name);
            model.AddComponent<NetworkIdentity>();
            return model;
        }

        // The speed (m/s) of the environment's wind of strength 1.
        public const float WindSpeed = 50f;

        // The physic environment's wind, that drags the vehicles: air (1.225 kg/m3) in world space, still until the
        // environment's wind blows, at WindSpeed for its strength 1.
        public static void Wind(GameObject physicEnvironment)
        {
            var wind = UnityHost.BuildAsset(() => new GameObject("Wind")).AddComponent<DragForceManager>();
            wind.transform.SetParent(physicEnvironment.transform, false);
            wind.space = Space.World;
            wind.density = 1.225f;
            var service = physicEnvironment.GetComponent<TellaDor.Services.PhysicEnvironmentService>();
            TellaDorHost.SetSerializedField(service, "windManager", wind);
            TellaDorHost.SetSerializedField(service, "windSpeed", WindSpeed);
        }

        // The truck's parts on the root of its physics vehicle (VPP's controller and the project's motor vehicle on it).
        public static void EquipTruck(GameObject root, VPVehicleController controller)
        {
            // A six-gear automatic truck with a diesel engine of 2000 Nm at 1400 rpm, on wheels of 0.5 m.
            controller.engine.idleRpm = 600f;
            controller.engine.idleRpmTorque = 1200f;
            controller.engine.peakRpm = 1400f;
            controller.engine.peakRpmTorque = 2000f;
            controller.engine.maxRpm = 2500f;
            controller.engine.maxRpmTorque = 1500f;
            controller.engine.rpmLimiterMax = 2300f;
            controller.gearbox.forwardGearRatios = new[] { 6.7f, 4.1f, 2.6f, 1.7f, 1.25f, 1.0f };
            controller.gearbox.reverseGearRatios = new[] { 6.3f };
            foreach (var wheel in root.GetComponentsInChildren<VPWheelCollider>(true))
            {
                wheel.radius = 0.5f;
            }

            // Diesel (density kg/l, stoichiometric air/fuel ratio, kg of CO2 a litre) in a 300 l tank, 80 % full.
            var diesel = ScriptableObject.CreateInstance<Fuel>();
            TellaDorHost.SetSerializedField(diesel, "density", 0.832f);
            TellaDorHost.SetSerializedField(diesel, "airFuelRatio", 14.5f);
            TellaDorHost.SetSerializedField(diesel, "co2", 2.64f);
            var tank = root.GetComponent<FuelTank>();
            TellaDorHost.SetSerializedField(tank, "fuel", diesel);
            TellaDorHost.SetSerializedField(tank, "capacity", 300f);
            TellaDorHost.SetSerializedField(tank, "quantity", 240f);
            TellaDorHost.SetSerializedField(tank, "fineRate", 0.5f);
            TellaDorHost.SetSerializedField(tank, "reserveRate", 0.15f);

            root.AddComponent<SpeedControlDevice>();
            root.AddComponent<RabbitTurtleControl>();
            root.AddComponent<RetarderController>();
            root.AddComponent<BrakeAssistantDevice>();

            // The wind's drag on the volume of the truck's colliders, in still air of its own until the physic environment
            // gives it its wind (as it does to the vehicles of its scene; not to the copy that the instructor post spawns).
            var drag = UnityHost.BuildAsset(() => new GameObject("DragForce")).AddComponent<VehicleDragForce>();
            drag.transform.SetParent(root.transform, false);
            drag.dragForceManager = drag.gameObject.AddComponent<DragForceManager>();

            TellaDorHost.SetSerializedField(root.GetComponent<BaseBreakdownController>(), "breakdowns", new List<Breakdown>
            {
                new Puncture(), new LeftTireBlast(), new SuspensionFailure(), new NoFuel(), new EngineFailureGeneric(),
                new ClutchBroken(), new LeftMirrorsBroken(), new LightsFailure()
            });

            var input = root.GetComponent<MotorVehicleInput>();
            foreach (BaseInputModule module in new BaseInputModule[] { input.steeringWheel, input.ThrottleInput, input.clutch, input.ignition, input.brakes, input.gearInput, input.speedControl, input.aidsInput })
            {
                module.enabled = true;
            }
            input.speedControl.brakePedal = RewiredActions.Vehicle_Brake;
            root.AddComponent<CommonInput>().breakdownInput.enabled = true;
            root.AddComponent<MachineryInput>().rabbitTurtleInput.enabled = true;
            VehicleAudio.EquipTruck(root);
        }
    }
}
