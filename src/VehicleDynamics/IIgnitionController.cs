using System;

namespace VehicleDynamics
{
    /// <summary>
    /// The ignition of a vehicle: the key position, the resulting status (which can differ when the ignition is blocked) and its changes.
    /// </summary>
    public interface IIgnitionController
    {
        bool IsBlocked { get; }
        IgnitionState KeyStatus { get; }
        event Action<IgnitionState> OnStatusChanged;
        void SetKeyStatus(IgnitionState newStatus);
        IgnitionState Status { get; }
    }
}
