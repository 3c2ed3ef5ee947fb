using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// Settings of a motor vehicle kept in the vehicle database: physics (drag, cargo, stall, speed limit) and the
    /// speedometer, tachometer, dashboard and rearview settings.
    /// </summary>
    public interface ISerializedSettings
    {
        Vector3 AsimetricDragCoefficient { get; }
        Cargo.Settings CargoSettings { get; }
        bool CanStall { get; }
        int SpeedLimit { get; }

        SpeedSerializedSettings.Settings SpeedSettings { get; }
        RPMSerializedSettings.Settings RPMSettings { get; }
        DashboardSettings.Settings DashboardSettings { get; }
        RearviewSetting.Settings RearviewSettings { get; }
    }
}
