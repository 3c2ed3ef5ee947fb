// Stand-in for Vehicle Physics Pro's blocks (VehiclePhysics): Block and its connections, Wheel, Engine, Gearbox,
// Gear, Differential, DirectDrive, TorqueInjector, and Steering. Holders of the settings and inputs the code sets;
// without a solver, what a step would compute (rpm, torques, sensors, steer angles) is set by the host. The engine's
// torque curve is the one through its settings' points.
using System.Collections.Generic;
using UnityEngine;

namespace VehiclePhysics
{
    public class Block
    {
        // rad/s to rpm.
        public const float WToRpm = 60.0f / (2.0f * Mathf.PI);

        private readonly Dictionary<int, Block> outputs = new Dictionary<int, Block>();

        // The block that drives this one (toward the power source).
        public Block input { get; private set; }

        // Connects driven (wheel side) to the output slot of driver (power side).
        public static void Connect(Block driven, Block driver, int outputSlot = 0)
        {
            driven.input = driver;
            driver.outputs[outputSlot] = driven;
        }

        // Connects a chain from the wheel side to the power side: first <- second <- third.
        public static void Connect(Block first, Block second, Block third)
        {
            Connect(first, second);
            Connect(second, third);
        }
    }

    public class Wheel : Block
    {
        public TireFriction tireFriction = new TireFriction();
        public float radius = 0.3f;
        public float mass = 20.0f;

        // The brake torque added in this step (the vehicle clears it at each fixed step).
        public float brakeTorque;

        public void AddBrakeTorque(float torque)
        {
            brakeTorque += torque;
        }
    }

    public class Engine : Block
    {
        [System.Serializable]
        public class Settings
        {
            public float idleRpm = 600.0f;
            public float idleRpmTorque = 200.0f;
            public float peakRpm = 4000.0f;
            public float peakRpmTorque = 400.0f;
            public float maxRpm = 6000.0f;
            public float maxRpmTorque = 300.0f;
            [Range(0.0f, 1.0f)]
            public float stallBias = 0.5f;
            public bool rpmLimiter = true;
            public float rpmLimiterMax = 5800.0f;
        }

        public struct EngineSpecs
        {
            public float maxPowerRpm;
        }

        public Settings settings = new Settings();

        public int ignitionInput;
        public float throttleInput;

        // Sensors: set by the host (no solver).
        public float sensorRpm;
        public bool sensorStalled;
        public bool sensorWorking;
        public bool sensorStarting;
        public bool sensorRpmLimiter;
        public float sensorLoad;
        public float sensorFlywheelTorque;
        public float sensorPower;
        public float sensorFuelRate;

        // The torque curve through the settings' points (0 at 0 rpm, idle, peak, max), linear between them and
        // 0 past maxRpm, times the throttle.
        public float CalculateTorque(float rpm, float throttle)
        {
            float torque;
            if (rpm <= 0.0f || rpm > settings.maxRpm)
            {
                torque = 0.0f;
            }
            else if (rpm < settings.idleRpm)
            {
                torque = settings.idleRpmTorque * rpm / settings.idleRpm;
            }
            else if (rpm < settings.peakRpm)
            {
                torque = Mathf.Lerp(settings.idleRpmTorque, settings.peakRpmTorque, Mathf.InverseLerp(settings.idleRpm, settings.peakRpm, rpm));
            }
            else
            {
                torque = Mathf.Lerp(settings.peakRpmTorque, settings.maxRpmTorque, Mathf.InverseLerp(settings.peakRpm, settings.maxRpm, rpm));
            }
            return torque * throttle;
        }

        // The curve's figures, up to maxRpm (settings.maxRpm when negative): the rpm of most power, by 10 rpm.
        public void GetEngineSpecifications(ref EngineSpecs specs, float maxRpm)
        {
            var limit = maxRpm < 0.0f ? settings.maxRpm : maxRpm;
            var bestPower = 0.0f;
            specs.maxPowerRpm = 0.0f;
            for (var rpm = 0.0f; rpm <= limit; rpm += 10.0f)
            {
                var power = CalculateTorque(rpm, 1.0f) * rpm;
                if (power > bestPower)
                {
                    bestPower = power;
                    specs.maxPowerRpm = rpm;
                }
            }
        }

        // Fuel per 100 km at that speed (m/s) from the fuel rate (per second): litres per 100 km for a rate in
        // litres per second; 0 when standing.
        public float CalculateInstantFuelConsumption(float speed)
        {
            return Mathf.Abs(speed) > 0.01f ? sensorFuelRate / Mathf.Abs(speed) * 100000.0f : 0.0f;
        }
    }

    public class Gearbox : Block
    {
        public enum Type
        {
            Manual,
            Automatic
        }

        public enum AutomaticGear
        {
            M = 0,
            P = 1,
            R = 2,
            N = 3,
            D = 4
        }

        [System.Serializable]
        public class Settings
        {
            public Type type = Type.Automatic;
            public float[] forwardGearRatios = { 4.0f, 2.5f, 1.6f, 1.2f, 1.0f };
            public float[] reverseGearRatios = { 4.0f };
            public bool parkRequiresStopAndBrakes = true;
            public bool automaticGearUpRequiresThrottle;
        }

        public Settings settings = new Settings();
    }

    public class Gear : Block
    {
        public float ratio = 1.0f;
    }

    public class Differential : Block
    {
        public enum Type
        {
            Open,
            Locked,
            Viscous
        }

        [System.Serializable]
        public class Settings
        {
            public Type type = Type.Open;
            public float gearRatio = 4.0f;
            [Range(0.0f, 1.0f)]
            public float powerStiffness = 0.5f;
            [Range(0.0f, 1.0f)]
            public float coastStiffness = 0.5f;
        }

        public Settings settings = new Settings();
    }

    public class DirectDrive : Block
    {
        public float maxRpm = Mathf.Infinity;
        public float motorInput;
        public float maxMotorTorque;

        // Set by the host (no solver): the shaft's rad/s and the torque the motor gives.
        public float angularVelocity;
        public float torque;
    }

    public class TorqueInjector : Block
    {
        public float torque;
    }

    public class Steering
    {
        public enum SteeringMode
        {
            Steerable
        }

        [System.Serializable]
        public class Settings
        {
        }

        public Settings settings = new Settings();
        public float steerInput;

        // The wheel becomes one of the steered wheels.
        public void AddWheel(VehicleBase.WheelState wheelState, Vector3 localPosition, SteeringMode mode, float ratio)
        {
            wheelState.steerable = mode == SteeringMode.Steerable;
        }

        // Steers the wheels from steerInput; with no steering geometry here, the wheels' steer angles are the
        // host's.
        public void DoUpdate()
        {
        }
    }
}
