// The work machines of the vehicle database, built in code as the host builds the other vehicle assets (their prefabs
// and 3D models are not in the sources), each under its menu key (VEHICLE_TYPE):
//   WHEEL_LOADER: the truck's physics vehicle (UserVehicles.MotorVehicleRoot) with VPP's WheelLoaderControl (boom,
//   bucket, steering joints), the wheel loader's levers (MachineryInput.wheelLoaderInput) and its bucket's cargo
//   (host/Mining.cs).
//   DUMPER: the truck's physics vehicle with VPP's DumperControl (the dump body's joint), its lever
//   (MachineryInput.dumperInput) and its animation: the dump body and its telescopic cylinder (DumperDescriptor,
//   DumperAnimationHandler).
//   EXCAVATOR: a tracked vehicle (VPP's tracked controller, TrackVehicle) with VPP's ExcavatorControl (swing, boom,
//   stick, bucket, side shift joints), its tracks' and arm's joysticks (MachineryInput.tracksInput, excavatorInput)
//   and its arm's animation (ExcavatorDescriptor: the axes, the boom, stick and bucket cylinders and the bucket's
//   bellcrank; ExcavatorAnimationHandler).
//   BULLDOZER: a tracked vehicle with a blade in front and a ripper behind (two WheelLoaderControls, the front one
//   the blade's, the back one the ripper's), their joysticks (machineryBladeInput, ripperInput) and their animation
//   (MachineryBladeDescriptor, RipperDescriptor with their lift and tilt cylinders; MachineryBladeAnimatoinHandler,
//   RipperAnimationHandler).
//   BACKHOE_LOADER: the truck's physics vehicle with a wheel loader's arm in front and an excavator's behind, their
//   cargo anchors and two stabilizers (VPP's StabilizersControl); its seat button turns the seat between the arms
//   (MachineryInput.backhoeLoaderInput), and its animation moves both arms and the stabilizers (BackhoeLoaderDescriptor,
//   BackhoeLoaderAnimationHandler).
//   RAMP_TRUCK: the truck with a loading ramp (RampControl) at its back doors, which the secondary doors' button opens.
// The animation handlers are behaviours of the user vehicle (its container); the descriptors stand under its
// physics vehicle, where the behaviours' container finds them.
using System.Collections.Generic;
using TellaDor.Services.SceneryService;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics.Input;
using VehicleFactory;
using VehiclePhysics.Specialized;

namespace TellaDor.Host
{
    public static class Machinery
    {
        public const string WheelLoader = "WHEEL_LOADER";
        public const string Dumper = "DUMPER";
        public const string Excavator = "EXCAVATOR";
        public const string Bulldozer = "BULLDOZER";
        public const string BackhoeLoader = "BACKHOE_LOADER";
        public const string RampTruck = "RAMP_TRUCK";

        // The ramp's travel: 2 m out and 30 degrees down when extended, in 2 s.
        public const float RampLength = 2f;
        public const float RampAngle = 30f;
        public const float RampRate = 0.5f;

        public static void AddMachines(GameObject databasePrefab)
        {
            Add(databasePrefab, "WheelLoader", WheelLoader, WheelLoaderRoot());
            Add(databasePrefab, "Dumper", Dumper, DumperRoot());
            Add(databasePrefab, "Excavator", Excavator, ExcavatorRoot());
            Add(databasePrefab, "Bulldozer", Bulldozer, BulldozerRoot());
            Add(databasePrefab, "BackhoeLoader", BackhoeLoader, BackhoeLoaderRoot());
            Add(databasePrefab, "RampTruck", RampTruck, RampTruckRoot());
        }

        // A machine of the vehicle database: its entry, its root and a blank graphic model (its mesh, lights and the
        // truck's camera pivots: the driver's seat among them), and the truck's rearview pivots.
        private static void Add(GameObject databasePrefab, string name, string menuKey, GameObject root)
        {
            Add(databasePrefab, name, menuKey, root, ReplayObjects.RigidTruckRearviewPivots());
        }

        internal static void Add(GameObject databasePrefab, string name, string menuKey, GameObject root, GameObject rearviewPivots)
        {
            var user = UserVehicles.AddUserVehicle(databasePrefab, name, menuKey);
            var model = UnityHost.CreatePrefab(name + "Model3D");
            model.AddComponent<NetworkIdentity>();
            model.AddComponent<VehicleMeshDescriptor>().mainSkinnedMesh = model.AddComponent<SkinnedMeshRenderer>();
            UnityHost.BuildAsset(() => new GameObject("Lights")).AddComponent<VehicleLightsDescriptor>().transform.SetParent(model.transform, false);
            ReplayObjects.MachineModel(model);
            SceneServices.RigidTruckPivots(model);
            var pieces = databasePrefab.GetComponent<VehiclePiecesCollection>();
            pieces.UserVehicles.Add(new UserVehiclePieceCollection { id = user.id });
            pieces.MotorVehicles.Add(new MotorVehiclePieceCollection { id = user.motorVehicleId, rootPrefab = root, model3DPrefab = model, rearviewPivotsPrefab = rearviewPivots });
        }

        // A scenery's settings: Testland's.
        internal static void TestlandSettings(ScenesDataSetting scenesData, SceneryParams.TScenery scenery)
        {
            var settingsField = typeof(ScenesDataModifier).GetField("_settings", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            settingsField.SetValue(scenesData.Setting[new ScenesDataKey(scenery)],
                new List<ScenerySetting>((List<ScenerySetting>)settingsField.GetValue(scenesData.Setting[new ScenesDataKey(SceneryParams.TScenery.TESTLAND)])));
        }

        // The wheel loader: its arm's joints 2.5 m ahead of the truck's centre, the steering joint at it.
        internal static GameObject WheelLoaderRoot()
        {
            var root = UserVehicles.MotorVehicleRoot("WheelLoader");
            var control = root.AddComponent<WheelLoaderControl>();
            control.steeringJoint = Part(root.transform, "SteeringJoint", new Vector3(0f, 1f, 0f));
            control.boomJoint = Part(root.transform, "BoomJoint", new Vector3(0f, 2f, 2.5f));
            control.bucketJoint = Part(control.boomJoint, "BucketJoint", new Vector3(0f, 0f, 2.5f));
            root.GetComponent<MachineryInput>().wheelLoaderInput.enabled = true;
            Mining.Bucket(root, control.bucketJoint);
            return root;
        }

        // The dumper: its dump body's joint at the back, the body's axis and its telescopic cylinder of two pistons.
        private static GameObject DumperRoot()
        {
            var root = UserVehicles.MotorVehicleRoot("Dumper");
            root.AddComponent<DumperControl>().dumpBodyJoint = Part(root.transform, "DumpBodyJoint", new Vector3(0f, 1.5f, -3f));
            root.GetComponent<MachineryInput>().dumperInput.enabled = true;
            var descriptor = Child<DumperDescriptor>(root.transform, "DumperParts", Vector3.zero);
            descriptor.dumpAxis = Part(descriptor.transform, "DumpAxis", new Vector3(0f, 1.5f, -3f));
            descriptor.telescopicCylinder = new MachineryDescriptor.TelescopicCylinder
            {
                axis = Part(descriptor.transform, "CylinderAxis", new Vector3(0f, 1f, 0f)),
                link = Part(descriptor.dumpAxis, "CylinderLink", new Vector3(0f, 0.5f, 3f)),
                pistons = new[] { Piston(descriptor.transform, "Piston1", 1f), Piston(descriptor.transform, "Piston2", 1f) }
            };
            ReplayObjects.MachineParts(descriptor, "6f7a8b9c0d1e4f2a8b3c4d5e6f7a8b9c");
            UserVehicles.AddBehaviours(root, (BaseUserVehicleBehaviour)root.AddComponent(typeof(DumperDescriptor).Assembly.GetType("TellaDor.Avatar.DumperAnimationHandler")));
            return root;
        }

        // The excavator: its arm's joints (swing on top, boom, stick and bucket along it, side shift) and its
        // animation's axes and cylinders.
        private static GameObject ExcavatorRoot()
        {
            var root = TrackedRoot("Excavator");
            var control = root.AddComponent<ExcavatorControl>();
            control.swingJoint = Part(root.transform, "SwingJoint", new Vector3(0f, 1.5f, 0f));
            control.boomJoint = Part(control.swingJoint, "BoomJoint", new Vector3(0f, 0.5f, 1f));
            control.stickJoint = Part(control.boomJoint, "StickJoint", new Vector3(0f, 2f, 4f));
            control.bucketJoint = Part(control.stickJoint, "BucketJoint", new Vector3(0f, -2.5f, 1f));
            control.sideshiftJoint = Part(control.swingJoint, "SideshiftJoint", Vector3.zero);
            var input = root.GetComponent<MachineryInput>();
            input.tracksInput.enabled = true;
            input.excavatorInput.enabled = true;

            var descriptor = Child<ExcavatorDescriptor>(root.transform, "ExcavatorParts", Vector3.zero);
            descriptor.swingAxis = Part(descriptor.transform, "SwingAxis", new Vector3(0f, 1.5f, 0f));
            descriptor.boomAxis = Part(descriptor.swingAxis, "BoomAxis", new Vector3(0f, 0.5f, 1f));
            descriptor.stickAxis = Part(descriptor.boomAxis, "StickAxis", new Vector3(0f, 2f, 4f));
            descriptor.bucketAxis = Part(descriptor.stickAxis, "BucketAxis", new Vector3(0f, -2.5f, 1f));
            descriptor.boomCylinder = Cylinder(descriptor.swingAxis, descriptor.boomAxis, new Vector3(0f, 1.5f, 2f), "Boom");
            descriptor.stickCylinder = Cylinder(descriptor.boomAxis, descriptor.stickAxis, new Vector3(0f, 0.8f, 0f), "Stick");
            descriptor.bucketCylinder = Cylinder(descriptor.stickAxis, descriptor.bucketAxis, new Vector3(0f, 0.3f, 0.3f), "Bucket");
            descriptor.bellcrank = new MachineryDescriptor.Bellcrank
            {
                axis = Part(descriptor.stickAxis, "BellcrankAxis", new Vector3(0f, -2f, 0.8f)),
                front = Part(descriptor.stickAxis, "BellcrankFront", new Vector3(0f, -2.2f, 0.9f)),
                bucketAxis = Part(descriptor.bucketAxis, "BellcrankBucketAxis", new Vector3(0f, 0.2f, 0.3f)),
                bucketLink = Part(descriptor.bucketAxis, "BellcrankBucketLink", new Vector3(0f, 0.3f, 0.4f)),
                bellcrankLength = 0.4f,
                bellcrankBucketLength = 0.4f
            };
            ReplayObjects.MachineParts(descriptor, "7a8b9c0d1e2f4a3b9c4d5e6f7a8b9c0d");
            UserVehicles.AddBehaviours(root, root.AddComponent<ExcavatorAnimationHandler>());
            return root;
        }

        // The bulldozer: its blade's joints in front, its ripper's behind, and their animation.
        private static GameObject BulldozerRoot()
        {
            var root = TrackedRoot("Bulldozer");
            var blade = root.AddComponent<WheelLoaderControl>();
            blade.boomJoint = Part(root.transform, "BladeLiftJoint", new Vector3(0f, 1f, 2.5f));
            blade.bucketJoint = Part(blade.boomJoint, "BladeTiltJoint", new Vector3(0f, 0f, 1f));
            var ripper = root.AddComponent<WheelLoaderControl>();
            ripper.boomJoint = Part(root.transform, "RipperLiftJoint", new Vector3(0f, 1f, -2.5f));
            ripper.bucketJoint = Part(ripper.boomJoint, "RipperTiltJoint", new Vector3(0f, 0f, -1f));
            var input = root.GetComponent<MachineryInput>();
            input.tracksInput.enabled = true;
            input.machineryBladeInput.enabled = true;
            input.ripperInput.enabled = true;

            var bladeParts = Child<MachineryBladeDescriptor>(root.transform, "BladeParts", Vector3.zero);
            bladeParts.liftAngle = Part(bladeParts.transform, "BladeLiftAngle", new Vector3(0f, 1f, 2.5f));
            bladeParts.tiltAngle = Part(bladeParts.liftAngle, "BladeTiltAngle", new Vector3(0f, 0f, 1f));
            bladeParts.liftCylinder = Cylinder(bladeParts.transform, bladeParts.liftAngle, new Vector3(0f, 0.5f, 0.5f), "BladeLift");
            bladeParts.tiltCylinder = Cylinder(bladeParts.liftAngle, bladeParts.tiltAngle, new Vector3(0f, 0.5f, 0f), "BladeTilt");
            var ripperParts = Child<RipperDescriptor>(root.transform, "RipperParts", Vector3.zero);
            ripperParts.liftAngle = Part(ripperParts.transform, "RipperLiftAngle", new Vector3(0f, 1f, -2.5f));
            ripperParts.tiltAngle = Part(ripperParts.liftAngle, "RipperTiltAngle", new Vector3(0f, 0f, -1f));
            ripperParts.liftCylinder = Cylinder(ripperParts.transform, ripperParts.liftAngle, new Vector3(0f, 0.5f, -0.5f), "RipperLift");
            ripperParts.tiltCylinder = Cylinder(ripperParts.liftAngle, ripperParts.tiltAngle, new Vector3(0f, 0.5f, 0f), "RipperTilt");
            UserVehicles.AddBehaviours(root, root.AddComponent<MachineryBladeAnimatoinHandler>(), root.AddComponent<RipperAnimationHandler>());
            return root;
        }

        // The backhoe loader: a wheel loader's arm in front (its bucket the cargo's front anchor), an excavator's arm
        // behind (its bucket the back anchor of 0.5 t), two stabilizers; the seat button, the levers of both arms and
        // the stabilizers'; its animation (BackhoeLoaderDescriptor, BackhoeLoaderAnimationHandler).
        private static GameObject BackhoeLoaderRoot()
        {
            var root = UserVehicles.MotorVehicleRoot("BackhoeLoader");
            var loader = root.AddComponent<WheelLoaderControl>();
            loader.steeringJoint = Part(root.transform, "SteeringJoint", new Vector3(0f, 1f, 0f));
            loader.boomJoint = Part(root.transform, "LoaderBoomJoint", new Vector3(0f, 1.5f, 2f));
            loader.bucketJoint = Part(loader.boomJoint, "LoaderBucketJoint", new Vector3(0f, 0f, 2f));
            Mining.Bucket(root, loader.bucketJoint);
            var excavator = root.AddComponent<ExcavatorControl>();
            excavator.sideshiftJoint = Part(root.transform, "SideshiftJoint", new Vector3(0f, 1.2f, -2.5f));
            excavator.swingJoint = Part(excavator.sideshiftJoint, "SwingJoint", Vector3.zero);
            excavator.boomJoint = Part(excavator.swingJoint, "BoomJoint", new Vector3(0f, 0.3f, -0.5f));
            excavator.stickJoint = Part(excavator.boomJoint, "StickJoint", new Vector3(0f, 1.5f, -2.5f));
            excavator.bucketJoint = Part(excavator.stickJoint, "BucketJoint", new Vector3(0f, -2f, -0.5f));
            TellaDorHost.SetSerializedField(Child<VehicleDynamics.CargoAnchorSwitcher>(excavator.bucketJoint, "BackBucket", Vector3.zero), "payload", 500f);
            var stabilizers = root.AddComponent<StabilizersControl>();
            stabilizers.leftStabilizer.joint = Part(root.transform, "LeftStabilizerJoint", new Vector3(-1.2f, 0.8f, -2.2f));
            stabilizers.rightStabilizer.joint = Part(root.transform, "RightStabilizerJoint", new Vector3(1.2f, 0.8f, -2.2f));
            var input = root.GetComponent<MachineryInput>();
            input.wheelLoaderInput.enabled = true;
            input.excavatorInput.enabled = true;
            input.backhoeLoaderInput.enabled = true;
            input.stabilizersInput.enabled = true;

            var parts = Child<BackhoeLoaderDescriptor>(root.transform, "BackhoeParts", Vector3.zero);
            parts.ExcavatorSideshiftAxis = Part(parts.transform, "ExcavatorSideshiftAxis", new Vector3(0f, 1.2f, -2.5f));
            parts.ExcavatorSwingAxis = Part(parts.ExcavatorSideshiftAxis, "ExcavatorSwingAxis", Vector3.zero);
            parts.ExcavatorBoomAxis = Part(parts.ExcavatorSwingAxis, "ExcavatorBoomAxis", new Vector3(0f, 0.3f, -0.5f));
            parts.ExcavatorStickAxis = Part(parts.ExcavatorBoomAxis, "ExcavatorStickAxis", new Vector3(0f, 1.5f, -2.5f));
            parts.ExcavatorBucketAxis = Part(parts.ExcavatorStickAxis, "ExcavatorBucketAxis", new Vector3(0f, -2f, -0.5f));
            parts.LoaderBoomAxis = Part(parts.transform, "LoaderBoomAxis", new Vector3(0f, 1.5f, 2f));
            parts.LoaderBucketAxis = Part(parts.LoaderBoomAxis, "LoaderBucketAxis", new Vector3(0f, 0f, 2f));
            parts.LeftStabilizerAxis = Part(parts.transform, "LeftStabilizerAxis", new Vector3(-1.2f, 0.8f, -2.2f));
            parts.RightStabilizerAxis = Part(parts.transform, "RightStabilizerAxis", new Vector3(1.2f, 0.8f, -2.2f));
            parts.ExcavatorSwingCylinder = Cylinder(parts.ExcavatorSideshiftAxis, parts.ExcavatorSwingAxis, new Vector3(0.5f, 0f, 0.3f), "ExcavatorSwing");
            parts.ExcavatorStickCylinder = Cylinder(parts.ExcavatorBoomAxis, parts.ExcavatorStickAxis, new Vector3(0f, 0.8f, -1f), "ExcavatorStick");
            parts.ExcavatorBucketCylinder = Cylinder(parts.ExcavatorStickAxis, parts.ExcavatorBucketAxis, new Vector3(0f, -0.3f, -0.3f), "ExcavatorBucket");
            parts.LoaderBoomCylinder = Cylinder(parts.transform, parts.LoaderBoomAxis, new Vector3(0f, 1f, 1f), "LoaderBoom");
            parts.LoaderBucketCylinder = Cylinder(parts.LoaderBoomAxis, parts.LoaderBucketAxis, new Vector3(0f, 0.4f, 1f), "LoaderBucket");
            parts.ExcavatorBellcrank = Bellcrank(parts.ExcavatorStickAxis, parts.ExcavatorBucketAxis, new Vector3(0f, -1.6f, -0.4f), "Excavator");
            parts.LoaderBoomBellcrank = Bellcrank(parts.LoaderBoomAxis, parts.LoaderBucketAxis, new Vector3(0f, 0.5f, 1.2f), "LoaderBoom");
            parts.LoaderShovelBellcrank = Bellcrank(parts.LoaderBoomAxis, parts.LoaderBucketAxis, new Vector3(0f, 0.3f, 1.6f), "LoaderShovel");
            parts.RotatingSeat = Part(parts.transform, "RotatingSeat", new Vector3(0f, 1.5f, 0f));
            UserVehicles.AddBehaviours(root, root.AddComponent<BackhoeLoaderAnimationHandler>());
            return root;
        }

        // The truck with a loading ramp at its back doors: its doors (the main one and the back ones), the ramp (its
        // trigger collider and the ramp's transform), which extends when the back doors open and retracts when they
        // close (MotorVehicleInput.doorsWithramp).
        private static GameObject RampTruckRoot()
        {
            var root = UserVehicles.MotorVehicleRoot("RampTruck");
            var doors = new VehicleDynamics.DoorCollection();
            var main = new VehicleDynamics.Door();
            TellaDorHost.SetSerializedField(main, "doorTransform", Part(root.transform, "MainDoor", new Vector3(-1.2f, 1f, 3f)));
            var back = new VehicleDynamics.Door();
            TellaDorHost.SetSerializedField(back, "doorTransform", Part(root.transform, "BackDoors", new Vector3(0f, 1f, -4f)));
            TellaDorHost.SetSerializedField(doors, "doors", new[] { main, back });
            TellaDorHost.SetSerializedField(root.GetComponent<VehicleDynamics.MotorVehicle>(), "doors", doors);
            var rampCollider = Child<VehicleDynamics.RampCollider>(root.transform, "RampCollider", new Vector3(0f, 0.5f, -4.5f));
            rampCollider.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            TellaDorHost.SetSerializedField(rampCollider, "rampTransform", Part(root.transform, "Ramp", new Vector3(0f, 0.5f, -4.2f)));
            var ramp = root.AddComponent<VehicleDynamics.RampControl>();
            ramp.inputControl = new InputControl { min = 0f, max = 1f, rate = RampRate };
            ramp.position = new CurveControl { min = 0f, max = RampLength, normalizedCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f) };
            ramp.rotation = new CurveControl { min = 0f, max = RampAngle, normalizedCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f) };
            root.GetComponent<VehicleDynamics.Input.MotorVehicleInput>().doorsWithramp.enabled = true;
            return root;
        }

        // A bellcrank between an arm and its bucket: its axes 0.4 m from each other.
        private static MachineryDescriptor.Bellcrank Bellcrank(Transform arm, Transform bucket, Vector3 axisPosition, string name)
        {
            return new MachineryDescriptor.Bellcrank
            {
                axis = Part(arm, name + "BellcrankAxis", axisPosition),
                front = Part(arm, name + "BellcrankFront", axisPosition + new Vector3(0f, -0.2f, 0.1f)),
                bucketAxis = Part(bucket, name + "BellcrankBucketAxis", new Vector3(0f, 0.2f, 0.3f)),
                bucketLink = Part(bucket, name + "BellcrankBucketLink", new Vector3(0f, 0.3f, 0.4f)),
                bellcrankLength = 0.4f,
                bellcrankBucketLength = 0.4f
            };
        }

        // The root of a tracked machine: the user vehicle, and the physics vehicle: VPP's tracked controller, the
        // project's integration of it, the tracked vehicle and its solver, fuel tank (no engine), sensors and input (the key).
        private static GameObject TrackedRoot(string name)
        {
            var root = UnityHost.CreatePrefab(name);
            var userVehicle = root.AddComponent<UserVehicleMotor>();
            TellaDorHost.SetSerializedField(userVehicle, "behaviours", new global::Container());
            root.AddComponent<NetworkIdentity>();
            TellaDorHost.SetSerializedField(root.AddComponent<VehicleDynamics.Breakdown.BaseBreakdownController>(), "breakdowns", new List<VehicleDynamics.Breakdown.Breakdown>());
            var controller = root.AddComponent<VPTrackedVehicleController>();
            root.AddComponent<Rigidbody>();
            root.AddComponent<VPPIntegration>().vehicle = controller;
            root.AddComponent<VehicleSolver>().vehicleWrapper = root.AddComponent<VehicleDynamics.TrackVehicle>();
            // A diesel tank of 200 l, full.
            var diesel = ScriptableObject.CreateInstance<VehicleDynamics.Fuel>();
            TellaDorHost.SetSerializedField(diesel, "density", 0.832f);
            TellaDorHost.SetSerializedField(diesel, "airFuelRatio", 14.5f);
            TellaDorHost.SetSerializedField(diesel, "co2", 2.64f);
            var tank = root.AddComponent<VehicleDynamics.NoEngineFuelTank>();
            TellaDorHost.SetSerializedField(tank, "fuel", diesel);
            TellaDorHost.SetSerializedField(tank, "capacity", 200f);
            TellaDorHost.SetSerializedField(tank, "quantity", 200f);
            root.AddComponent<VehicleDynamics.Sensor.SensorController>();
            var input = root.AddComponent<MachineryInput>();
            input.ignitionInput.enabled = true;
            ReplayObjects.RigidTruckInterior(root);
            InfractionObjects.RigidTruckParts(root);
            return root;
        }

        // A hydraulic cylinder from an axis on one part to a link on the next.
        private static MachineryDescriptor.Cylinder Cylinder(Transform from, Transform to, Vector3 axisPosition, string name)
        {
            var axis = Part(from, name + "CylinderAxis", axisPosition);
            return new MachineryDescriptor.Cylinder { axis = axis, piston = Part(axis, name + "Piston", Vector3.zero), link = Part(to, name + "CylinderLink", Vector3.zero) };
        }

        private static MachineryDescriptor.Piston Piston(Transform parent, string name, float length)
        {
            return new MachineryDescriptor.Piston { t = Part(parent, name, Vector3.zero), length = length };
        }

        private static Transform Part(Transform parent, string name, Vector3 localPosition)
        {
            return Child<Transform>(parent, name, localPosition);
        }

        private static T Child<T>(Transform parent, string name, Vector3 localPosition) where T : Component
        {
            var child = UnityHost.BuildAsset(() => new GameObject(name));
            child.transform.SetParent(parent, false);
            child.transform.localPosition = localPosition;
            return typeof(T) == typeof(Transform) ? (T)(Component)child.transform : child.AddComponent<T>();
        }
    }
}
