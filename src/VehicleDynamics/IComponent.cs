namespace VehicleDynamics
{
    /// <summary>
    /// Marks the basic interior components of a vehicle (input, rigidbody, transform, wheels, sensors).
    /// </summary>
    public interface IComponent
    {
    }
}
