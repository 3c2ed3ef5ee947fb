/*
 * Serializable X and Y offset pair, exposed through SerializedSettings.DashboardSettings.
 */
using UnityEngine;

namespace VehicleDynamics {
    public class DashboardSettings {
        [System.Serializable]
        public class Settings {
            public float OffsetPosX;
            public float OffsetPosY;
        }
    }
}
