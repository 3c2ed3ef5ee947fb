using System;
using System.Collections.Generic;

namespace VehicleDynamics.Breakdown
{
    /// <summary>
    /// Holds the breakdowns of a vehicle, breaks and repairs them and tells its listeners.
    /// </summary>
    public interface IBreakdownController
    {
        event Action<Breakdown> OnBrokendown;
        event Action<Breakdown> OnRepaired;

        /// <summary>
        /// Fired when a breakdown is broken or repaired.
        /// </summary>
        event Action<Breakdown> OnToggled;

        List<Breakdown> GetBrokendowns();

        /// <summary>
        /// Ids of all the breakdowns the vehicle has.
        /// </summary>
        List<Id> GetAllIdVehicleBreakdowns();
    }
}
