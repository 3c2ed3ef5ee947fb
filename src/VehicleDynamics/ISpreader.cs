using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// A spreader of a vehicle.
    /// </summary>
    public interface ISpreader
    {
        Transform GetSpreader();
    }
}
