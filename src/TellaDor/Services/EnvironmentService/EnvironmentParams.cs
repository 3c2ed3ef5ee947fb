/*
 * Holds the Resources folder path and the enumerations that the environment service uses for
 * weather, intensity, vegetation, time of day, wind direction and environment modifiers.
 */
using UnityEngine;
using Sirenix.Serialization;
namespace TellaDor.Services.EnvironmentService
{
    public class EnvironmentParams
    {
        public static readonly string Path = "Assets/CommonTools/Environment/EnvironmentModifiers/Resources";
        public enum TWeather
        {
            SUNNY,
            CLOUDY,
            RAINY,
            ICY,
            HAIL,
            SNOW,
            STORM,
            THUNDERSTORM
        }

        /// <summary>
        /// WindModifier creates one Sets per member here, so adding a member changes how many sets
        /// a new WindModifier starts with.
        /// </summary>
        public enum TIntensity
        {
            NONE,
            LOW,
            MODERATE,
            HIGH
        }

        public enum TVegetation
        {
            EUROPEAN,
            JUNGLE,
            ARABIAN
        }

        public enum TDaytime
        {
            DAY,
            DUSK,
            NIGHT,
            DAWN
        }

        public enum TDirection
        {
            NORTH,
            SOUTH,
            EAST,
            WEST
        }
        public enum TModifier
        {
            FOG,
            AQUAPLANING,
            OIL,
            DEGRADEDASPHALT,
            ICYADHERENCE
        }

        /// <summary>
        /// Members without explicit values run from SUNNY = 0 to WIND = 10, so inserting one before
        /// WIND would push WIND onto DAYTIME's 11; NONE stays apart at 100.
        /// </summary>
        public enum TModifiers
        {
            SUNNY,
            CLOUDY,
            AQUAPLANING,
            DEGRADED_ASPHALT,
            FOG,
            HAIL,
            ICY,
            OIL,
            RAINY,
            SNOW,
            WIND,
            NONE = 100,
            DAYTIME = 11,
            ICY_ADHERENCE = 12
        }
    }
}
