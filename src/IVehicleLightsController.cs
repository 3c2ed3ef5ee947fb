using System;

/// <summary>
///  The lights of a vehicle.
/// </summary>
public interface IVehicleLightsController
{
    /// <summary>
    /// Raised once the lights are ready (IsReady true).
    /// </summary>
    event Action OnReady;

    /// <summary>
    /// Stays false until OnReady has been raised.
    /// </summary>
    bool IsReady { get; }

    bool GetLightStatus(VehicleLightsController.LightID light);

    void SetLightEnabled(VehicleLightsController.LightID light, bool enabled);
}
