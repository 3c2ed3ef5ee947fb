/*
 * Supplies a default set of exercise parameters as key-to-string pairs, with numeric settings held
 * as text such as "300" and "0.00" that callers must parse themselves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Configuration
{
    public class ParamHelper
    {
        public static Dictionary<string, string> DefaultParams()
        {
            // A new dictionary is built on every call, so a caller can change or add entries
            // without affecting later callers; lookups are case-sensitive under the default string
            // comparer.
            return new Dictionary<string, string>
            {
                {"SCENARIO", "Testland"},
                {"SPAWN_POINT", "1"},
                {"SESSION_TIME", "300"},
                {"WEATHER_TYPE", "SUNNY"},
                {"WEATHER_INTENSITY", "LOW"},
                {"DAYTIME", "DAY"},
                {"WIND_INTENSITY", "NONE"},
                {"WIND_DIRECTION", "NORTH"},
                {"TRAFFIC_INTENSITY", "0.00"},
                {"VEHICLE_TYPE", "RIGID_TRUCK"},
                {"TRANSMISSION_TYPE", "MANUAL"},
                {"CHARGE_TYPE", "DIVISIBLE_SOLID"},
                {"WEIGHT_CHARGE", "0.00"},
                {"CHARGE_VISCOSITY", "LOW"},
                {"VERT_POSITION_CHARGE", "BOTTOM"},
                {"LAT_POSITION_CHARGE", "MIDDLE"},
                {"POSITION_CHARGE", "MIDDLE"},
                {"ABS", "ACTIVATE"},
                {"TC", "ACTIVATE"},
                {"ASR", "ACTIVATE"},
                {"ESP", "ACTIVATE"},
                {"SPEED_LIMITER", "ACTIVATE"},
                {"CRUISE_SPEED", "ACTIVATE"},
                {"BLIND_SPOT_SENSOR", "ACTIVATE"},
                {"PARKING_SENSOR", "ACTIVATE"},
                {"BRAKE_ASSISTANT", "DEACTIVATE"},
                {"CHAINS", "DEACTIVATE"},
                {"INCLINOMETER", "ACTIVATE"},
                {"BREATHALYZER_LEVEL", "NONE"},
                {"TIREDNESS_LEVEL", "NONE"},
            };
        }
    }
}
