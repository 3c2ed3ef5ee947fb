namespace VehicleDynamics.Sensor
{
    /// <summary>
    /// A sensor of a VPP vehicle, read each frame by the sensor controller.
    /// </summary>
    public interface ISensor : IVehiclePhysicsReliant
    {
        /// <summary>
        /// Takes a new reading from the vehicle.
        /// </summary>
        void Sample();
    }
}
