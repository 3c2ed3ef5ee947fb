// The parts of the user vehicles that their assets hold (the vehicle prefabs are not in the sources), set on the root
// of a motor vehicle as its prefab sets them: VPP's engine, gearbox and wheels of a truck, the fuel tank with its diesel,
// the speed devices (speed control, rabbit/turtle mode, retarder, brake assistant), the wind's drag, the breakdowns
// that the vehicle can suffer, and the input modules of its controls enabled on their Rewired actions (pedals, steering
// wheel, key, gear lever, speed-control lever, aids buttons, the breakdown buttons and the rabbit/turtle switch); and the
// physic environment's wind.
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehicleDynamics.Input;
using VehiclePhysics;

namespace TellaDor.Host
{
    public static class Vehicles
    {
        // The physic environment's wind, that drags the vehicles: air (1.225 kg/m3) in world space, still until its
        // velocity is set.
        public static void Wind(GameObject physicEnvironment)
        {
            var wind = UnityHost.BuildAsset(() => new GameObject("Wind")).AddComponent<DragForceManager>();
            wind.transform.SetParent(physicEnvironment.transform, false);
            wind.space = Space.World;
            wind.density = 1.225f;
            TellaDorHost.SetSerializedField(physicEnvironment.GetComponent<TellaDor.Services.PhysicEnvironmentService>(), "windManager", wind);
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

            // The wind's drag on the volume of the truck's colliders.
            UnityHost.BuildAsset(() => new GameObject("DragForce")).AddComponent<VehicleDragForce>().transform.SetParent(root.transform, false);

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
