using UnityEngine;

namespace VehicleDynamics.Sensor
{
    /// <summary>
    /// The sensors of a vehicle: speeds, distances and driving time; accelerations and attitude, raw and normalized
    /// (for the motion platform and the force feedback); engine, ground and ABS vibrations; self-aligning torque;
    /// suspension stability; engine and oil temperatures, brake pressure and the engine idling or coasting in gear.
    /// </summary>
    public interface ISensorController
    {
        float SpeedInKmPerHour { get; }
        float SpeedNormalized { get; }
        float MeanSpeedInKmPerHour { get; }
        float RpmNormalized { get; }

        float DistanceTraveledInKilometers { get; }
        float DistanceRecorder { get; }
        float TimeInSeconds { get; }
        float TimeInMinutes { get; }
        string TimeInHhMm { get; }

        Vector3 LocalVelocityRawInMeterPerSeconds { get; }
        Vector3 LocalAcceleration { get; }
        Vector3 LocalAccelerationNormalized { get; }
        Vector3 LocalAccelerationForPlatform { get; }
        Vector3 RotationRaw { get; }
        Vector3 RotationNormalized { get; }
        float SlopePercentage { get; }

        float EngineVibrationRaw { get; }
        float EngineVibrationNormalized { get; }
        float EngineStartingVibrationNormalized { get; }
        float EngineStallingVibrationNormalized { get; }
        float EngineStoppingVibrationNormalized { get; }
        float GroundVibrationNormalized { get; }
        float AbsVibrationNormalized { get; }

        float SelfAligmentTorqueRaw { get; }
        float SelfAlignmentTorqueNormalized { get; }

        float SuspensionStability { get; }
        bool IsSuspensionStable { get; }

        float EngineTemperature { get; }
        float OilTemperature { get; }
        float BrakePressure { get; }
        bool EngineIdling { get; }
        bool EngineInertia { get; }
    }
}
