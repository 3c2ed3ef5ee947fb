/*
 * Converts between this project's gearbox enums and the VehiclePhysics Gearbox enums by casting
 * the underlying integers, so members that match must have the same numeric values.
 */
using System;
using VehiclePhysics;

namespace VehicleDynamics
{
    public static class GearboxEnumUtils
    {
        public static Gearbox.Type ToVPGearboxType(this GearboxType t)
        {
            return (Gearbox.Type)t;
        }

        public static GearboxType ToGearboxType(this Gearbox.Type t)
        {
            return (GearboxType) t;
        }

        public static Gearbox.AutomaticGear ToVPAutomaticGear(this GearboxAutomaticGear t)
        {
            return (Gearbox.AutomaticGear) t;
        }
        public static GearboxAutomaticGear ToAutomaticGear(this Gearbox.AutomaticGear t)
        {
            return (GearboxAutomaticGear)t;
        }
    }
}
