/// <summary>
/// Gives the components of a vehicle by type: the behaviours of a user vehicle, the components of a vehicle's
/// physics, and what they reach.
/// </summary>
public interface IContainer
{
    /// <summary>
    /// The first component of that type, or null if there is none.
    /// </summary>
    T GetVehicleComponent<T>() where T : class;

    T[] GetVehicleComponents<T>() where T : class;
}
