using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The wheels of a vehicle: their states, axles, adherence and brakes.
    /// </summary>
    public interface IWheels
    {
        Components.IWheelState[] WheelStates();

        int GetNumAxis();

        int GetWheelIndex(int axle, WheelPosition position = WheelPosition.Default);

        float GetWheelSleepVelocity();

        SleepCriteria GetSleepCriteria();

        TireFriction GetAdherence(int index);

        void SetAdherence(int index, TireFriction adherence);

        void ApplyBrakeTorqueToAllWheels(float brakeTorque);
    }
}
