/*
 * Speed counterpart of the RPM settings; its Settings adds nothing to the base fields.
 */
using TellaDor.Services;
using System;
using UnityEngine;

namespace VehicleDynamics
{
    public class SpeedSerializedSettings : VehicleSerializedSettings
    {
        [Serializable]
        new public class Settings : VehicleSerializedSettings.Settings
        {
        }
    }
}
