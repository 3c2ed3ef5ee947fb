/*
 * Computes normalized vibration levels from the vehicle physics data for three sources: ABS
 * activity, the engine and the ground under the wheels. Vibration holds one sensor per source,
 * passes the VehicleBase to each through SetVehiclePhysics, and samples them together. Each Sample
 * recomputes public fields that other code reads. SetVehiclePhysics must come before Sample, since
 * every sensor reads the stored vehicle and the engine sensor also caches its rpm limits there.
 */
namespace VehicleDynamics.Sensor
{
    using System;
    using EdyCommonTools;
    using UnityEngine;
    using VehiclePhysics;

    [Serializable]
    public class AbsVibration : ISensor
    {
        private VehicleBase vehicle;

        [HideInInspector]
        public float vibrationNormalized;

        public void Sample()
        {
            ComputeVibrationNormalized();
        }

        private void ComputeVibrationNormalized()
        {
            // Vibration is 1 only while ABS is engaged and the brake input, divided by 10000, is
            // above 0.1; otherwise it is 0. For example, a raw brake of 1500 gives 0.15, which
            // yields full vibration when ABS is engaged.
            bool absActive = vehicle.data.Get(Channel.Vehicle, Busid.AbsEngaged) == 1;
            float brake = vehicle.data.Get(Channel.Input, InputData.Brake) / 10000f;
            bool brakeActive = brake > 0.1f;
            vibrationNormalized = brakeActive && absActive ? 1f : 0f;
        }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase v)
        {
            vehicle = v;
        }
    }

    [Serializable]
    public class EngineVibration : ISensor
    {
        [Range(0, 2)]
        public float intesityModifier = 1;

        [Range(0, 1)]
        public float intesityNonLinearBias = 0.5f;

        private VehicleBase vehicle;
        private float rpm;

        [HideInInspector]
        public float rpmNormalized;

        [HideInInspector]
        public float vibrationRaw;

        [HideInInspector]
        public float vibrationNormalized;

        [Header("These settings will be ignore if they could be gotten from vehicle")]
        public float defaultMaxRpm = 5000f;
        public float defaultIdleRpm = 400f; //be aware!! simulation shows error if rmp is equal than idle one
        public float defaultMinRpm = 1000f; //experimentally we find that rpm can be equal than minRpm during all simualtion, its weird

        private float maxRpm;
        private float idleRpm;
        private float minRpm;

        [HideInInspector]
        public float startVibrationNormalized;

        [HideInInspector]
        public float stallVibrationNormalized;

        [HideInInspector]
        public float stopVibrationNormalized; //engine is off but with residual movemnt


        public void Sample()
        {
            rpm = Utils.GetRpm(vehicle);
            ComputeVibrationRaw();
            ComputeVibrationNormalized();
            ComputeOtherEngineVibrations();
        }

        /// <summary>
        /// Raw vibration is rpm over maxRpm, e.g. 2500 over 5000 gives 0.5. It is 0 when maxRpm is
        /// zero or the engine is not working. rpmNormalized is updated only in the working case, so
        /// otherwise it keeps its last value.
        /// </summary>
        private void ComputeVibrationRaw()
        {
            int engineWorking = Get(Channel.Vehicle, VehicleData.EngineWorking);
            if (Mathf.Approximately(maxRpm, 0) || engineWorking < 1)
            {
                vibrationRaw = 0;
                return;
            }

            vibrationRaw = rpm / maxRpm;
            rpmNormalized = vibrationRaw;
        }

        private void ComputeVibrationNormalized()
        {
            // Below 50 rpm the engine counts as only turning residually, so there is no running
            // vibration.
            if (HasEngineResidualRpms())
            {
                vibrationNormalized = 0;
                return;
            }

            float normalized = vibrationRaw;
            normalized = BiasedRatio.BiasedLerpRaw(normalized, intesityNonLinearBias);
            normalized *= intesityModifier;
            // Clamped to 0..1 because intesityModifier can reach 2.
            vibrationNormalized = Mathf.Clamp(normalized, 0, 1);
        }

        private bool HasEngineResidualRpms()
        {
            float maxEngineRpm = 50f;
            return rpm < maxEngineRpm;
        }

        private void ComputeOtherEngineVibrations()
        {
            int engineWorking = Get(Channel.Vehicle, VehicleData.EngineWorking);
            int key = Get(Channel.Input, InputData.Key);
            // Engine load arrives scaled by 1000.
            float engineLoad = Get(Channel.Vehicle, VehicleData.EngineLoad) / 1000f;

            ComputeStartVibrationNormalized(AreRpmLessThanIdle(5), engineWorking, engineLoad);
            ComputeStallVibrationNormalized(AreRpmLessThanIdle(minRpm), key, engineLoad);
            ComputeStopVibrationNormalized(AreRpmLessThanIdle(5), key, engineLoad);
        }

        /// <summary>
        /// True when rpm is more than maxOffset below idle and above minLimit. For example, with
        /// idle 400, 300 rpm passes and 395 does not.
        /// </summary>
        private bool AreRpmLessThanIdle(float minLimit, float maxOffset = 10f)
        {
            return rpm + maxOffset < idleRpm && rpm > minLimit;
        }

        private void ComputeStartVibrationNormalized(bool rpmLessThanIdle, int engineWorking, float engineLoad)
        {
            bool isOff = engineWorking == 0;
            bool hasLoad = engineLoad > 0;

            // A binary signal: full vibration while the engine is not working, turns between 5 rpm
            // and just below idle, and has load.
            startVibrationNormalized = rpmLessThanIdle && isOff && hasLoad ? 1f : 0f;
        }

        private void ComputeStallVibrationNormalized(bool rpmLessThanIdle, int key, float engineLoad)
        {
            bool hasResidualLoad = engineLoad > 0;
            bool keyIsOff = key != 1;
            if (rpmLessThanIdle && hasResidualLoad && keyIsOff)
            {
                // Strongest near minRpm and fading to 0 at idle; e.g. min 200, idle 800 and 500
                // rpm give 0.5.
                float normalizedRpm = Mathf.InverseLerp(minRpm, idleRpm, rpm); //get value betwen 0-1
                stallVibrationNormalized = Mathf.Lerp(1f, 0f, normalizedRpm);
            }
            else
            {
                stallVibrationNormalized = 0f;
            }
        }

        private void ComputeStopVibrationNormalized(bool rpmLessThanIdle, int key, float engineLoad)
        {
            // Applies when load is below 0.05 and the key input is not 1. Here the level rises
            // with rpm toward idle instead of falling, and is then passed through BiasedLerpRaw
            // with bias 0.02.
            bool engineHasLoad = engineLoad < 0.05f;
            bool keyIsOff = key != 1;
            if (rpmLessThanIdle && engineHasLoad && keyIsOff)
            {
                float normalizedRpm = Mathf.InverseLerp(minRpm, idleRpm, rpm); //get value betwen 0-1
                stopVibrationNormalized = Mathf.Lerp(0f, 1f, normalizedRpm);
                stopVibrationNormalized = BiasedRatio.BiasedLerpRaw(stopVibrationNormalized, 0.02f);
            }
            else
            {
                stopVibrationNormalized = 0f;
            }
        }

        private int Get(int channel, int id)
        {
            return vehicle.data.Get(channel, id);
        }


        public void SetVehiclePhysics(VehicleBase vehicleBase)
        {
            vehicle = vehicleBase;
            maxRpm = Utils.GetMaxRpm(vehicle, defaultMaxRpm);

            idleRpm = Utils.GetIdleRpm(vehicle, defaultIdleRpm);

            minRpm = Utils.GetMinRpm(vehicle, defaultMinRpm);
        }
    }

    [Serializable]
    public class GroundVibration : ISensor
    {
        [Range(0, 2)]
        public float intensityModifier = 1;

        [Range(0, 20)]
        public float normalizationMaxSpeed = 15.0f; //in kph

        [Range(0, 1)]
        public float intesityNonLinearBias = 0.5f;

        private VehicleBase vehicle;

        [HideInInspector]
        public float vibrationNormalized;

        public void Sample()
        {
            ComputeVibrationNormalized();
        }

        private void ComputeVibrationNormalized()
        {
            float suma = 0;

            // Each wheel contributes its ground roughness scaled by speed and load. Wheels without
            // ground material custom data contribute 0 but still count in the average.
            for (int i = 0; i < vehicle.wheelCount; i++)
            {
                float roughness = 0f;

                var wheel = vehicle.wheelState[i];

                if (wheel.groundMaterial != null && wheel.groundMaterial.customData != null)
                {
                    // The cast requires customData to be an ExtendedGroundMaterial.
                    roughness = ((ExtendedGroundMaterial)wheel.groundMaterial.customData).rough;
                    // Wheel speed plus the absolute y slip is mapped to 0..1 over
                    // 0..normalizationMaxSpeed. For example, 6 plus 1.5 over 15 gives 0.5, so
                    // roughness 0.8 at load 1 becomes 0.4.
                    float linearLerp = Mathf.InverseLerp(0, normalizationMaxSpeed, wheel.wheelVelocity.magnitude + Mathf.Abs(wheel.tireSlip.y));
                    roughness *= linearLerp * wheel.normalizedLoad;
                }
                suma += roughness;
            }
            float roughnessRatio = suma / vehicle.wheelCount;
            // The modifier is applied before the bias, and the result is not clamped.
            roughnessRatio *= intensityModifier;

            vibrationNormalized = BiasedRatio.BiasedLerpRaw(roughnessRatio, intesityNonLinearBias);
        }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase v)
        {
            vehicle = v;
        }
    }
    [Serializable]
    public class Vibration : ISensor, IVehiclePhysicsReliant
    {
        public EngineVibration engineVibration;
        public GroundVibration groundVibration;
        public AbsVibration absVibration;

        public void Sample()
        {
            engineVibration.Sample();
            groundVibration.Sample();
            absVibration.Sample();
        }


        public void SetVehiclePhysics(VehiclePhysics.VehicleBase v)
        {
            engineVibration.SetVehiclePhysics(v);
            groundVibration.SetVehiclePhysics(v);
            absVibration.SetVehiclePhysics(v);
        }
    }
}
