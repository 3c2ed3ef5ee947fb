namespace VehicleDynamics
{
    /// <summary>
    /// The throttle of a vehicle.
    /// </summary>
    public interface IVehicleThrotle
    {
        void Block(object obj);
        void SetThrotleInput(float ratio);
        void Unblock(object obj);
    }
}
