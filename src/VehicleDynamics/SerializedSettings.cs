/*
 * ScriptableObject asset grouping a vehicle's configuration: drag, cargo, stall and speed-limit
 * values plus nested speed, RPM, dashboard and rearview settings. The read-only properties return
 * the public fields, which are edited in the inspector.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public partial class SerializedSettings : ScriptableObject, ISerializedSettings
    {
        public Vector3 AsimetricDragCoefficient => asimetricDragCoefficient;
        public Cargo.Settings CargoSettings => cargoSettings;
        public bool CanStall => canStall;
        public int SpeedLimit => speedlimit;

        public SpeedSerializedSettings.Settings SpeedSettings => speedSettings;
        public RPMSerializedSettings.Settings RPMSettings => rpmSettings;
        public DashboardSettings.Settings DashboardSettings => dashboardSettings;
        public RearviewSetting.Settings RearviewSettings => rearviewSettings;

        /// <summary>
        /// hasGearbox and propulsionType have no matching property among these.
        /// </summary>
        public bool hasGearbox = true;
        public Vector3 asimetricDragCoefficient = Vector3.one;
        public bool canStall = true;
        public int speedlimit = 60;

        public PropulsionType propulsionType;
        public Cargo.Settings cargoSettings;
        public SpeedSerializedSettings.Settings speedSettings;
        public RPMSerializedSettings.Settings rpmSettings;
        public DashboardSettings.Settings dashboardSettings;

        [Header("---Sin uso actual---")]
        public RearviewSetting.Settings rearviewSettings;
    }
}
