namespace VehicleDynamics.AGX
{
    /// <summary>
    /// Enables and disables the AGX physics of a vehicle.
    /// </summary>
    public interface IAlgoryxPhysicsEnabler
    {
    }
}
