using System;

namespace VehicleDynamics
{
    /// <summary>
    /// The off-road state of a vehicle.
    /// </summary>
    public interface IOffroad
    {
        event Action<int> OnOffroad;
        event Action OnOnroad;
    }
}
