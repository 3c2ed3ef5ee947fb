namespace VehicleDynamics.AGX
{
    /// <summary>
    /// An AGX object whose contacts the collisions service reports to the listeners added for it.
    /// </summary>
    public interface ICollisionable
    {
    }
}
