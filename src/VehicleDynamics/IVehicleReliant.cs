namespace VehicleDynamics
{
    /// <summary>
    /// An interior component that works on the vehicle (its VPP vehicle and its other interior components); the vehicle hands itself over when it is built.
    /// </summary>
    public interface IVehicleReliant
    {
        void SetVehicle(Vehicle vehicle);
    }
}
