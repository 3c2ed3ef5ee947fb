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

        /// <summary>
        /// Breaks the breakdown of that id if it is repaired, repairs it if it is broken.
        /// </summary>
        void Toggle(Id id);

        void RepairAll();
    }
}
