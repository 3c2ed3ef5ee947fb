/*
 * Adds three integer range values to the base settings, hiding the base Settings type with new.
 */
using TellaDor.Services;
using System;
using UnityEngine;

namespace VehicleDynamics
{
    public class RPMSerializedSettings : VehicleSerializedSettings {
        [Serializable]
        new public class Settings : VehicleSerializedSettings.Settings {
            public int OriginGreenRange = 2;
            public int OriginOrangeRange = 3;
            public int OriginRedRange = 4;
        }
    }
}
