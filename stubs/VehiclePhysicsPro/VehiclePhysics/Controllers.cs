// Stand-in for Vehicle Physics Pro's vehicle controllers (VehiclePhysics): VPVehicleController (axles of two
// wheels; engine, gearbox, differential, speed control and driving aids settings) and VPTwoWheelController (two
// wheels, engine and gearbox). On
// initialization a controller lays out its wheels from its wheel colliders and makes its blocks from its settings.
// A plain stand-in without a solver: the settings and inputs are held, nothing drives.
using System;
using UnityEngine;

namespace VehiclePhysics
{
    [Serializable]
    public class VPAxle
    {
        public VPWheelCollider leftWheel;
        public VPWheelCollider rightWheel;
    }

    public static class Brakes
    {
        [Serializable]
        public class Settings
        {
            public float maxBrakeTorque = 2000.0f;
            public float handbrakeTorque = 2000.0f;
        }
    }

    public static class SpeedControl
    {
        [Serializable]
        public class Settings
        {
            public bool speedLimiter;
            public float speedLimit = 50.0f;
            public bool cruiseControl;
            public float cruiseSpeed = 50.0f;
            public float minSpeedForCC = 10.0f;
        }
    }

    // The settings of a driving aid (ABS, ASR, ESC, TCS).
    [Serializable]
    public class AidSettings
    {
        public bool enabled;
    }

    public class VPVehicleController : VehicleBase
    {
        public VPAxle[] axles = new VPAxle[0];
        public TireFriction tireFriction = new TireFriction();
        public Engine.Settings engine = new Engine.Settings();
        public Gearbox.Settings gearbox = new Gearbox.Settings();
        public Differential.Settings differential = new Differential.Settings();
        public SpeedControl.Settings speedControl = new SpeedControl.Settings();
        public AidSettings antiLock = new AidSettings();
        public AidSettings antiSpin = new AidSettings();
        public AidSettings tractionControl = new AidSettings();
        public AidSettings stabilityControl = new AidSettings();

        private Engine engineBlock;
        private Gearbox gearboxBlock;

        protected override void OnInitialize()
        {
            SetNumberOfWheels(axles.Length * 2);
            for (int i = 0; i < axles.Length; i++)
            {
                SetUpWheel(i * 2, axles[i].leftWheel);
                SetUpWheel(i * 2 + 1, axles[i].rightWheel);
            }
            engineBlock = new Engine { settings = engine };
            gearboxBlock = new Gearbox { settings = gearbox };
            Block.Connect(gearboxBlock, engineBlock);
        }

        private void SetUpWheel(int index, VPWheelCollider wheelCol)
        {
            wheelState[index].wheelCol = wheelCol;
            wheels[index].tireFriction = tireFriction;
            if (wheelCol != null)
            {
                wheels[index].radius = wheelCol.radius;
                wheels[index].mass = wheelCol.mass;
            }
        }

        // Axle by axle, left then right.
        public override int GetWheelIndex(int axle, WheelPos position = WheelPos.Default)
        {
            return axle >= 0 && axle < axles.Length ? axle * 2 + (position == WheelPos.Right ? 1 : 0) : -1;
        }

        public override int GetAxleCount()
        {
            return axles.Length;
        }

        public override object GetInternalObject(Type type)
        {
            if (type == typeof(Engine))
            {
                return engineBlock;
            }
            if (type == typeof(Gearbox))
            {
                return gearboxBlock;
            }
            return null;
        }
    }

    public class VPTwoWheelController : VehicleBase
    {
        public VPWheelCollider frontWheel;
        public VPWheelCollider rearWheel;
        public TireFriction tireFriction = new TireFriction();
        public Brakes.Settings brakes = new Brakes.Settings();
        public AidSettings antiLock = new AidSettings();
        public AidSettings tractionControl = new AidSettings();
        public float maxSteerAngle = 35.0f;
        public float primaryTransmissionRatio = 2.5f;
        public float finalTransmissionRatio = 3.0f;
        public bool autoEquilibrium = true;
        public float equilibriumFactor = 1.0f;
        public bool forceKeepVertical;
        public Engine.Settings engine = new Engine.Settings();
        public Gearbox.Settings gearbox = new Gearbox.Settings();

        private Engine engineBlock;
        private Gearbox gearboxBlock;

        protected override void OnInitialize()
        {
            SetNumberOfWheels(2);
            SetUpWheel(0, frontWheel);
            SetUpWheel(1, rearWheel);
            engineBlock = new Engine { settings = engine };
            gearboxBlock = new Gearbox { settings = gearbox };
            Block.Connect(gearboxBlock, engineBlock);
        }

        public override object GetInternalObject(Type type)
        {
            if (type == typeof(Engine))
            {
                return engineBlock;
            }
            if (type == typeof(Gearbox))
            {
                return gearboxBlock;
            }
            return null;
        }

        private void SetUpWheel(int index, VPWheelCollider wheelCol)
        {
            wheelState[index].wheelCol = wheelCol;
            wheelState[index].steerable = index == 0;
            wheels[index].tireFriction = tireFriction;
            if (wheelCol != null)
            {
                wheels[index].radius = wheelCol.radius;
                wheels[index].mass = wheelCol.mass;
            }
        }

        // Axle 0 is the front wheel, axle 1 the rear one.
        public override int GetWheelIndex(int axle, WheelPos position = WheelPos.Default)
        {
            return axle == 0 || axle == 1 ? axle : -1;
        }

        public override int GetAxleCount()
        {
            return 2;
        }
    }
}
