using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// An interior component that works on the VPP vehicle (VehicleBase); the vehicle hands it over when it is built.
    /// </summary>
    public interface IVehiclePhysicsReliant
    {
        void SetVehiclePhysics(VehicleBase vehicleBase);
    }
}
