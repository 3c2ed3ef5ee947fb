// The two-wheeler of the vehicle database, built in code as the host builds the other vehicle assets: the plainest
// motorcycle that its components need (VEHICLE_TYPE MOTORCYCLE). Its root is a user vehicle on VPP's two-wheel
// controller with the project's motorcycle (VehicleDynamics.Motorcycle: its gearbox, engine, ignition, fuel tank,
// sensors, aids, kickstand), the rider's lean (MotorcycleLeanWorkarround), the fall-off generator, the maneuvering
// force, its force feedback (MotorcycleForcefeedbackHardwareConnection), the inclinometer, off-road controller and
// perception (InfractionObjects.RigidTruckParts), the truck's mirrors (its interior and rearview pivots), its input
// (MotorcycleInput: throttle, front and rear brakes, handlebar, key, gears, lean axis, kickstand switch, maneuver axis,
// fall-off and get-up buttons), its breakdowns (puncture, suspension) and their buttons. Its behaviours lean the
// rider's body (BodyLeanDescriptor, BodyLeanHandler) and play its forks' suspension (AnimationSuspensionDescriptor,
// MotorbikeWheelDescriptor, AnimationSuspensionHandler). Its model is the machines' blank one (Machinery.Add), with
// police lights that the siren's switch blinks (PoliceLightHandler).
using System.Collections.Generic;
using System.Linq;
using TellaDor.Avatar;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehicleDynamics.Input;
using VehicleDynamics.Sensor;
using VehiclePhysics;

namespace TellaDor.Host
{
    public static class TwoWheelers
    {
        public const string Motorcycle = "MOTORCYCLE";

        // The rider's body leans up to 17 degrees.
        public const float BodyMaxLean = 17f;

        // The police lights change sides every half second.
        public const float PoliceBlinkInterval = 0.5f;

        // The front absorber sinks 8 cm when the suspension breaks down.
        public static readonly Vector3 SuspensionFailureOffset = new Vector3(0f, 0.08f, 0f);

        public static void AddMotorcycle(GameObject databasePrefab)
        {
            Machinery.Add(databasePrefab, "Motorcycle", Motorcycle, MotorcycleRoot(), ReplayObjects.RigidTruckRearviewPivots());
            PoliceLights(databasePrefab.GetComponent<VehicleFactory.VehiclePiecesCollection>().MotorVehicles.Last().model3DPrefab);
        }

        // The police lights on the motorcycle's model: a left and a right light that blink in turn while the siren's
        // switch is on (PoliceLightHandler).
        private static void PoliceLights(GameObject model)
        {
            var lights = UnityHost.BuildAsset(() => new GameObject("PoliceLights"));
            lights.transform.SetParent(model.transform, false);
            var handler = lights.AddComponent<PoliceLightHandler>();
            handler.BlinkTimeInterval = PoliceBlinkInterval;
            handler.LeftLight = new List<Light> { PoliceLight(lights, "Left") };
            handler.RightLight = new List<Light> { PoliceLight(lights, "Right") };
        }

        private static Light PoliceLight(GameObject lights, string side)
        {
            var light = UnityHost.BuildAsset(() => new GameObject("PoliceLight" + side));
            light.transform.SetParent(lights.transform, false);
            return light.AddComponent<Light>();
        }

        private static GameObject MotorcycleRoot()
        {
            var root = UnityHost.CreatePrefab("Motorcycle");
            root.AddComponent<UserVehicleMotor>();
            root.AddComponent<UnityEngine.Networking.NetworkIdentity>();
            TellaDorHost.SetSerializedField(root.AddComponent<BaseBreakdownController>(), "breakdowns", new List<Breakdown> { new Puncture(), new SuspensionFailure() });

            var controller = root.AddComponent<VPTwoWheelController>();
            controller.frontWheel = Wheel(root, "FrontWheel");
            controller.rearWheel = Wheel(root, "RearWheel");
            root.AddComponent<Rigidbody>();
            root.AddComponent<VPPIntegration>().vehicle = controller;
            var motorcycle = root.AddComponent<VehicleDynamics.Motorcycle>();
            TellaDorHost.SetSerializedField(motorcycle, "gearboxController", new GearboxController());
            TellaDorHost.SetSerializedField(motorcycle, "gearboxStateMachine", new GearboxStateMachine());
            root.AddComponent<VehicleSolver>().vehicleWrapper = motorcycle;

            var fuel = ScriptableObject.CreateInstance<Fuel>();
            TellaDorHost.SetSerializedField(fuel, "density", 0.745f);
            TellaDorHost.SetSerializedField(fuel, "airFuelRatio", 14.7f);
            TellaDorHost.SetSerializedField(fuel, "co2", 2.31f);
            var tank = root.AddComponent<FuelTank>();
            TellaDorHost.SetSerializedField(tank, "fuel", fuel);
            TellaDorHost.SetSerializedField(tank, "capacity", 15f);
            TellaDorHost.SetSerializedField(tank, "quantity", 12f);
            root.AddComponent<SensorController>();
            var lean = root.AddComponent<MotorcycleLeanWorkarround>();
            lean.handlebarCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
            lean.inclinationCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
            lean.frontWheel = new MotorcycleLeanWorkarround.WheelTurn();
            lean.rearWheel = new MotorcycleLeanWorkarround.WheelTurn { index = 1 };
            TellaDorHost.SetSerializedField(root.AddComponent<FallOffGenerator>(), "fallOffAcceleration", 5f);
            root.AddComponent<ManeuverController>();
            // The handlebar's and the platform's feedback (the motorcycle's, internal to the project).
            root.AddComponent(typeof(VehicleDynamics.Motorcycle).Assembly.GetType("TellaDor.Feedback.MotorcycleForcefeedbackHardwareConnection"));
            InfractionObjects.RigidTruckParts(root);
            ReplayObjects.RigidTruckInterior(root);

            root.AddComponent<CommonInput>().breakdownInput.enabled = true;
            var input = root.AddComponent<MotorcycleInput>();
            foreach (BaseInputModule module in new BaseInputModule[] { input.steeringWheel, input.throttle, input.clutch, input.ignition, input.geabox, input.brakes, input.lean, input.kickstand, input.maneuver, input.fallOff })
            {
                module.enabled = true;
            }

            // The rider's body, which its lean handler leans.
            var body = UnityHost.BuildAsset(() => new GameObject("RiderBody"));
            body.transform.SetParent(root.transform, false);
            var bodyLean = root.AddComponent<BodyLeanDescriptor>();
            bodyLean.body = body.transform;
            bodyLean.bodyMaxLean = BodyMaxLean;
            UserVehicles.AddBehaviours(root, root.AddComponent<BodyLeanHandler>(), Suspension(root));
            return root;
        }

        // The forks' animation (AnimationSuspensionDescriptor: an animator with a front and a rear suspension layer, each
        // in its running state) and the graphic wheels (MotorbikeWheelDescriptor): the front wheel hangs from its fork,
        // under the front absorber, which sinks when the suspension breaks down.
        private static AnimationSuspensionHandler Suspension(GameObject root)
        {
            var absorber = UnityHost.BuildAsset(() => new GameObject("FrontAbsorber"));
            absorber.transform.SetParent(root.transform, false);
            var fork = UnityHost.BuildAsset(() => new GameObject("FrontFork"));
            fork.transform.SetParent(absorber.transform, false);
            var wheel = UnityHost.BuildAsset(() => new GameObject("FrontWheelModel"));
            wheel.transform.SetParent(fork.transform, false);
            var wheels = root.AddComponent<MotorbikeWheelDescriptor>();
            wheels.axles.Add(new WheelsDescriptor.Axle { uniqueWheel = new WheelsDescriptor.GraphicWheel { wheel = wheel.transform } });

            var animator = root.AddComponent<Animator>();
            foreach (var layer in new[] { "FrontSuspension", "RearSuspension" })
            {
                animator.Play("Running", animator.AddLayer(layer), 0f);
            }
            var descriptor = root.AddComponent<AnimationSuspensionDescriptor>();
            descriptor.animator = animator;
            descriptor.bodyTransform = root.transform.Find("RiderBody");
            descriptor.SuspensionFailureOffset = SuspensionFailureOffset;
            return root.AddComponent<AnimationSuspensionHandler>();
        }

        private static VPWheelCollider Wheel(GameObject root, string name)
        {
            var wheel = UnityHost.BuildAsset(() => new GameObject(name));
            wheel.transform.SetParent(root.transform, false);
            var collider = wheel.AddComponent<VPWheelCollider>();
            collider.radius = 0.3f;
            return collider;
        }
    }
}
