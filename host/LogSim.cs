// What the assets of LOGSIM, the forklift simulator on AGX Dynamics (product LOGSIM, Algorix_Enabled), hold, built in
// code as the host builds the other assets: the AGX forklift of the vehicle database (menu key FORKLIFT) and the
// Warehouse scenery.
//
// The forklift is a vehicle of the component-based model (ConfigurableVehicle, no VPP): AGX bodies (chassis, mast,
// fork, drive wheel) and constraints (the mast's lift, tilt, side shift and forward shift, the drive axle, the
// steering) under its physics node, whose AlgoryxRigidBodies, first of the vehicle's components, initializes them;
// the project's components of a lateral forklift (PowerTrainAGX, GenericGearBox, GenericIgnition, ClutchSystemAGX,
// the dead man and emergency stop with LFEngineActuator, BrakeSystemAGX on the drive axle, LFSteerSingleWheelAgx,
// FLLiftAGX and its sensor controller); the contact listeners of its chassis (CollisionListenerAGX) and of its fork's
// tines (ForkTouchListenerAGX); and the modules of its ConfigurableInput: key, throttle, gear selector (F/N/R), brakes
// (brake pedal, dead man, emergency stop), steering wheel and the mast levers.
//
// The Warehouse: its spawn zone and its floor (a static AGX box tagged Ground).
using System.Collections.Generic;
using AGXUnity;
using AGXUnity.Collide;
using Tellador.DynamicObject.AGX;
using Tellador.DynamicObject.Descriptors;
using TellaDor.Services;
using TellaDor.Services.SceneryService;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDatabase.DataModel;
using VehicleDynamics;
using VehicleDynamics.AGX;
using VehicleDynamics.ComponentBasedModel;
using VehicleDynamics.Input;
using VehicleFactory;
using Constraint = AGXUnity.Constraint;
using RigidBody = AGXUnity.RigidBody;

namespace TellaDor.Host
{
    public static class LogSim
    {
        // The product's root, the forklift's menu key and the Warehouse scenery (its SCENARIO).
        public const string Product = "LOGSIM";
        public const string Forklift = "FORKLIFT";
        public const string Warehouse = "Warehouse";

        // The mast's travels: lift 0..3 m, tilt -6..+6 degrees, side shift and forward shift +-0.1 m and 0..0.6 m.
        public const float MaxLift = 3f;
        public const float MaxTiltRadians = 0.1047f;
        public const float MaxSideShift = 0.1f;
        public const float MaxForwardShift = 0.6f;

        // The drive wheel's radius, the top speeds (km/h) with the mast up and down, and the drive axle's brake torque.
        public const float WheelRadius = 0.35f;
        public const float MaxSpeed = 12f;
        public const float TurtleSpeed = 4f;
        public const float MinMastHeight = 0.2f;
        public const int MaxBrakeTorque = 5000;

        // The AGX simulation's solver settings and the surfaces' roughness (wood, steel, boxes, ground, rear and front
        // tires) and viscosity (wood, steel) that MaterialPropertiesAGX sets.
        public const int RestingIterations = 30;
        public const int DryFrictionIterations = 80;
        public static readonly float[] Roughness = { 0.4f, 0.2f, 0.5f, 0.8f, 0.9f, 0.7f };
        public const float WoodViscosity = 0.3f;
        public const float SteelViscosity = 0.1f;

        // The Warehouse's two loading areas: A (where its pallets are placed) and B, 10 m further along x.
        public static readonly Vector3 LoadingAreaA = new Vector3(-5f, 0f, 5f);
        public static readonly Vector3 LoadingAreaB = new Vector3(5f, 0f, 5f);

        public static void Define()
        {
            UnityHost.AddScene(Warehouse, BuildWarehouse);
            TellaDorHost.AddPrefabResource<Tellador.DynamicObject.Services.AGXDynamicObjectsManager>("AGXDynamicObjectsManager");
            var spawnable = Resources.Load<GameObject>("NetworkManager").GetComponent<SimNetworkManager>().spawnPrefabs;
            spawnable.Add(PalletPrefab());
            spawnable.Add(ConePrefab());
        }

        // The Warehouse's settings: Testland's.
        public static void SceneSettings(ScenesDataSetting scenesData)
        {
            Machinery.TestlandSettings(scenesData, SceneryParams.TScenery.WAREHOUSE);
        }

        // The Warehouse: its spawn zone (two points along its aisle) and its floor.
        private static void BuildWarehouse()
        {
            var zone = new GameObject("SpawnZone").AddComponent<SpawnZoneDescriptor>();
            for (var i = 1; i <= 2; i++)
            {
                var point = new GameObject("SpawnPoint" + i).AddComponent<SpawnPointDescriptor>();
                point.transform.SetParent(zone.transform, false);
                point.transform.SetPositionAndRotation(new Vector3(0f, 0f, 10f * (i - 1)), Quaternion.identity);
            }

            var floor = new GameObject("Floor");
            floor.AddComponent<Box>().HalfExtents = new Vector3(50f, 0.1f, 50f);
            floor.AddComponent<MultiTag>().AddTag(Tags.Ground);
            var shelving = new GameObject("Shelving");
            shelving.AddComponent<Box>().HalfExtents = new Vector3(0.5f, 2f, 5f);
            shelving.AddComponent<MultiTag>().AddTag(Tags.Furniture);
            shelving.transform.position = new Vector3(0f, 2f, 20f);

            // The AGX simulation with its solver settings, and the surfaces' materials.
            var simulation = new GameObject("AGXUnity.Simulation");
            simulation.AddComponent<Simulation>();
            var settings = simulation.AddComponent<SimulationSettings>();
            settings.NumRestingIterations = RestingIterations;
            settings.NumDryFrictionIterations = DryFrictionIterations;
            settings.UseWarmStarting = true;
            var materials = new GameObject("Materials").AddComponent<MaterialPropertiesAGX>();
            materials.wood = Material("Wood");
            materials.steel = Material("Steel");
            materials.box = Material("Box");
            materials.ground = Material("Ground");
            materials.rearTire = Material("RearTire");
            materials.frontTire = Material("FrontTire");
            materials.roughnessWood = Roughness[0];
            materials.roughnessSteel = Roughness[1];
            materials.roughnessBox = Roughness[2];
            materials.roughnessGround = Roughness[3];
            materials.roughnessRearTire = Roughness[4];
            materials.roughnessFrontTire = Roughness[5];
            materials.viscosityWood = WoodViscosity;
            materials.viscositySteel = SteelViscosity;

            // The loading areas (AGX sensors), two pallets in A and a cone placed by their descriptors, a cone of the
            // scene.
            LoadingArea("A", LoadingAreaA);
            LoadingArea("B", LoadingAreaB);
            Place<PalletAGXDescriptor>("PalletPlace1", LoadingAreaA + new Vector3(-1f, 0.1f, 0f));
            TellaDorHost.SetSerializedField(Place<PalletAGXDescriptor>("PalletPlace2", LoadingAreaA + new Vector3(1f, 0.1f, 0f)),
                "cargoNotificationMode", TellaDor.Cargo.CargoMovedNotificationMode.LOADING_UNLOADING_ZONE_MODE);
            Place<ConeAGXDescriptor>("ConePlace", new Vector3(0f, 0f, 15f));
            var cone = new GameObject("Cone");
            cone.AddComponent<TellaDor.Cargo.PhysicsOperationBehaviour>();
            cone.AddComponent<RigidBody>();
            cone.AddComponent<Box>().HalfExtents = new Vector3(0.15f, 0.35f, 0.15f);
            cone.AddComponent<MultiTag>().AddTag(Tags.Cone);
            cone.transform.position = new Vector3(2f, 0.35f, 15f);
        }

        private static ShapeMaterial Material(string name)
        {
            var material = ScriptableObject.CreateInstance<ShapeMaterial>();
            material.name = name;
            return material;
        }

        // A loading area: an AGX sensor box of 4 x 4 m whose contacts with pallets its LoadingAreaAGX tells them.
        private static void LoadingArea(string id, Vector3 position)
        {
            var area = new GameObject("LoadingArea" + id);
            area.transform.position = position;
            var box = area.AddComponent<Box>();
            box.HalfExtents = new Vector3(2f, 0.5f, 2f);
            area.AddComponent<SensorAGX>();
            var listener = area.AddComponent<LoadingAreaAGX>();
            listener.LoadingAreaId = id;
            TellaDorHost.SetSerializedField(listener, "_shapes", new Shape[] { box });
            TellaDorHost.SetSerializedField(listener, "_activationMask", agxSDK.ContactEventListener.ActivationMask.ALL);
        }

        // A descriptor that places a dynamic object, with its icon.
        private static T Place<T>(string name, Vector3 position) where T : BaseDynamicObjectDescriptor
        {
            var descriptor = new GameObject(name).AddComponent<T>();
            descriptor.transform.position = position;
            var icon = new GameObject("Icon").AddComponent<UnityEngine.UI.Image>();
            icon.transform.SetParent(descriptor.transform, false);
            TellaDorHost.SetSerializedField(descriptor, "image", icon);
            return descriptor;
        }

        // The empty AGX pallet (a network object): its body, its box and its tag, and its PalletSet.
        private static GameObject PalletPrefab()
        {
            var pallet = UnityHost.CreatePrefab(BaseDynamicObjectDescriptor.PALLETAGX_NAME);
            pallet.AddComponent<NetworkIdentity>();
            pallet.AddComponent<TellaDor.Cargo.PhysicsOperationBehaviour>();
            pallet.AddComponent<RigidBody>();
            pallet.AddComponent<Box>().HalfExtents = new Vector3(0.6f, 0.07f, 0.4f);
            pallet.AddComponent<MultiTag>().AddTag(Tags.Pallet);
            pallet.AddComponent<PalletSet>().Packages = new CargoCollisionListenerAGX[0];
            return pallet;
        }

        // The AGX cone (a network object).
        private static GameObject ConePrefab()
        {
            var cone = UnityHost.CreatePrefab(BaseDynamicObjectDescriptor.CONEAGX_NAME);
            cone.AddComponent<NetworkIdentity>();
            cone.AddComponent<TellaDor.Cargo.PhysicsOperationBehaviour>();
            cone.AddComponent<RigidBody>();
            cone.AddComponent<Box>().HalfExtents = new Vector3(0.15f, 0.35f, 0.15f);
            cone.AddComponent<MultiTag>().AddTag(Tags.Cone);
            return cone;
        }

        // The forklift in the vehicle database (no mirrors).
        public static void AddForklift(GameObject databasePrefab)
        {
            Machinery.Add(databasePrefab, "Forklift", Forklift, ForkliftRoot(), null);
        }

        private static GameObject ForkliftRoot()
        {
            var root = UnityHost.CreatePrefab("Forklift");
            var userVehicle = root.AddComponent<UserVehicleMotor>();
            var behaviours = new global::Container();
            TellaDorHost.SetSerializedField(behaviours, "behavioursList", new BaseUserVehicleBehaviour[] { root.AddComponent<GetComponentWrapper>() });
            TellaDorHost.SetSerializedField(userVehicle, "behaviours", behaviours);
            root.AddComponent<NetworkIdentity>();
            TellaDorHost.SetSerializedField(root.AddComponent<VehicleDynamics.Breakdown.BaseBreakdownController>(), "breakdowns", new List<VehicleDynamics.Breakdown.Breakdown>());
            root.AddComponent<ConfigurableVehicle>();

            // The physics: the bodies and constraints, initialized first.
            var physics = Child<AlgoryxRigidBodies>(root.transform, "Physics");
            var chassis = Body(physics.transform, "Chassis", new Vector3(0f, 0.6f, 0f), new Vector3(0.6f, 0.5f, 1.2f));
            var mast = Body(physics.transform, "Mast", new Vector3(0f, 1.2f, 1.3f), new Vector3(0.4f, 1.2f, 0.1f));
            var fork = Body(physics.transform, "Fork", new Vector3(0f, 0.1f, 1.9f), new Vector3(0.1f, 0.05f, 0.6f));
            var rightTine = Child<Box>(fork.transform, "RightTine");
            rightTine.transform.localPosition = new Vector3(0.3f, 0f, 0f);
            var wheel = Body(physics.transform, "DriveWheel", new Vector3(0f, WheelRadius, -0.9f), new Vector3(0.1f, WheelRadius, WheelRadius));
            var interfaces = physics.gameObject.AddComponent<AlgoryxInternalInterfaces>();
            interfaces.AlgoryxPhysicsRigidbody = chassis.transform;
            var wheels = physics.gameObject.AddComponent<WheelsAGX>();
            var wheelParts = new WheelsAGX.WheelAGXComponents();
            TellaDorHost.SetSerializedField(wheelParts, "_wheelRigidbody", wheel);
            wheels.Axles = new List<WheelsAGX.AxleAGX> { new WheelsAGX.AxleAGX { Wheels = new List<WheelsAGX.WheelAGXComponents> { wheelParts } } };

            var lift = Constraint(physics.transform, "LiftConstraint", ConstraintType.Prismatic, 0f, MaxLift);
            var tilt = Constraint(physics.transform, "TiltConstraint", ConstraintType.Hinge, -MaxTiltRadians, MaxTiltRadians);
            var side = Constraint(physics.transform, "SideShiftConstraint", ConstraintType.Prismatic, -MaxSideShift, MaxSideShift);
            var shift = Constraint(physics.transform, "ForwardShiftConstraint", ConstraintType.Prismatic, 0f, MaxForwardShift);
            var driveAxle = Constraint(physics.transform, "DriveAxle", ConstraintType.Hinge, float.MinValue, float.MaxValue);
            var steering = Constraint(physics.transform, "Steering", ConstraintType.Hinge, -Mathf.PI, Mathf.PI);

            // The contact listeners: the chassis's collisions, the tines' touches of the ground and of pallets.
            TellaDorHost.SetSerializedField(chassis.gameObject.AddComponent<CollisionListenerAGX>(), "_shapes", new Shape[] { chassis.GetComponent<Shape>() });
            var touch = fork.gameObject.AddComponent<ForkTouchListenerAGX>();
            TellaDorHost.SetSerializedField(touch, "_shapes", new Shape[] { fork.GetComponent<Shape>(), rightTine });
            TellaDorHost.SetSerializedField(touch, "_activationMask", agxSDK.ContactEventListener.ActivationMask.ALL);
            TellaDorHost.SetSerializedField(chassis.GetComponent<CollisionListenerAGX>(), "_activationMask", agxSDK.ContactEventListener.ActivationMask.IMPACT);

            // The vehicle's components.
            var parts = UnityHost.BuildAsset(() => new GameObject("Components"));
            parts.transform.SetParent(root.transform, false);
            var powerTrain = parts.AddComponent<PowerTrainAGX>();
            TellaDorHost.SetSerializedField(powerTrain, "powerTrain", PowerTrain());
            TellaDorHost.SetSerializedField(powerTrain, "maxVehicleSpeed", MaxSpeed);
            powerTrain.maxVehicleTurtleSpeed = TurtleSpeed;
            powerTrain.wheelRadius = WheelRadius;
            powerTrain.TractionAxis = new List<Constraint> { driveAxle };
            var gearbox = parts.AddComponent<GenericGearBox>();
            TellaDorHost.SetSerializedField(gearbox, "automaticGears", new List<GearboxAutomaticGear> { GearboxAutomaticGear.R, GearboxAutomaticGear.N, GearboxAutomaticGear.D });
            TellaDorHost.SetSerializedField(gearbox, "automaticGearsIndex", 1);
            gearbox.ForwardGearCount = 1;
            gearbox.ReverseGearCount = 1;
            parts.AddComponent<GenericIgnition>();
            parts.AddComponent<ClutchSystemAGX>();
            parts.AddComponent<DeadMan>();
            parts.AddComponent<EmergencyStopDevice>();
            parts.AddComponent<LFEngineActuator>();
            parts.AddComponent<BrakeSystemAGX>().brakesList = new List<BrakeAGX> { new BrakeAGX { goBrakeAxle = driveAxle, MaxBrakeTorqueConfig = MaxBrakeTorque } };
            parts.AddComponent<LFSteerSingleWheelAgx>().constraintDirection = steering;
            var lifter = parts.AddComponent<FLLiftAGX>();
            lifter.cons_lift = lift;
            lifter.cons_tilt = tilt;
            lifter.cons_side = side;
            lifter.cons_shift = shift;
            lifter.agxRigidBodyMassIgnoreList = new List<RigidBody> { fork, mast };
            TellaDorHost.SetSerializedField(lifter, "_minMastHeight", MinMastHeight);
            parts.AddComponent<LiftAGXSensorController>();
            RearGearCamera.Equip(parts);

            // The controls.
            var input = root.AddComponent<ConfigurableInput>();
            TellaDorHost.SetSerializedField(input, "inputModules", new BaseInputModule[]
            {
                Enabled(System.Activator.CreateInstance(typeof(PowerTrainAGX).Assembly.GetType("VehicleDynamics.Input.PowerEngineOnComponentInput"), true)),
                Enabled(new ThrotleComponentInput()), Enabled(new GearComponentInputFL { gearAutoN = RewiredActions.LogSim_GearboxModeN }),
                Enabled(new LFBrakeActuatorInput()), Enabled(new LFSteerComponentInput()), Enabled(new LifterComponentInput())
            });
            return root;
        }

        // A diesel of 300 Nm up to 2000 rpm (idle at 600) through a reduction of 20 forward, 0 in neutral, -20 back.
        private static PowerTrain PowerTrain()
        {
            var torque = AnimationCurve.Linear(0f, 0.3f, 2f, 0.3f);
            var ratios = new AnimationCurve();
            ratios.AddKey(0f, -20f);
            ratios.AddKey(1f, 0f);
            ratios.AddKey(2f, 20f);
            return new PowerTrain
            {
                GearsRatios = ratios,
                TorqueCurves = new List<AnimationCurve> { torque, torque, torque },
                MaxRPM = 2000f,
                IdleRPM = 600f,
                internalLossTorque = 100.0
            };
        }

        private static BaseInputModule Enabled(object module)
        {
            var inputModule = (BaseInputModule)module;
            inputModule.enabled = true;
            return inputModule;
        }

        private static T Child<T>(Transform parent, string name) where T : Component
        {
            var child = UnityHost.BuildAsset(() => new GameObject(name));
            child.transform.SetParent(parent, false);
            return child.AddComponent<T>();
        }

        // An AGX body with one box.
        private static RigidBody Body(Transform parent, string name, Vector3 position, Vector3 halfExtents)
        {
            var body = Child<RigidBody>(parent, name);
            body.transform.localPosition = position;
            body.gameObject.AddComponent<Box>().HalfExtents = halfExtents;
            return body;
        }

        // A constraint of one degree of freedom with its speed, lock and range controllers.
        private static Constraint Constraint(Transform parent, string name, ConstraintType type, float min, float max)
        {
            var constraint = Child<Constraint>(parent, name);
            constraint.Type = type;
            constraint.gameObject.AddComponent<TargetSpeedController>();
            constraint.gameObject.AddComponent<LockController>();
            constraint.gameObject.AddComponent<RangeController>().Range = new RangeReal(min, max);
            return constraint;
        }
    }
}
