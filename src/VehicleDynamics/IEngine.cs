namespace VehicleDynamics
{
    /// <summary>
    /// The engine of a vehicle: rpm, torque, power, fuel flow and whether it is working or stalled.
    /// </summary>
    public interface IEngine
    {
        bool CanStall { get; set; }

        float IdleRpm { get; }

        float MinRpm { get; }

        float MaxRpm { get; }

        float Rpm();

        float Torque();

        float Power();

        bool IsWorking();

        bool IsStalled();

        float GetEngineFuelRate();

        /// <summary>
        /// Blocks or restores the fuel flow to the engine (a blocked engine stops).
        /// </summary>
        void BlockFuelFlow(bool isBlocked);

        void SetFuelRatio(float ratio);
    }
}
