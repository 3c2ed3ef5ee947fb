using System.Collections.Generic;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Conditions that the scene environment can take.
    /// </summary>
    public class EnvironmentConditions
    {
        /// <summary>
        /// Intensities that each weather can take: sunny and cloudy weathers have none,
        /// precipitations (rain, ice, hail, snow) are low, moderate or high.
        /// </summary>
        public static readonly Dictionary<EnvironmentParams.TWeather, List<EnvironmentParams.TIntensity>> IntensityDefault =
            new Dictionary<EnvironmentParams.TWeather, List<EnvironmentParams.TIntensity>>()
            {
                { EnvironmentParams.TWeather.SUNNY, new List<EnvironmentParams.TIntensity>() { EnvironmentParams.TIntensity.NONE } },
                { EnvironmentParams.TWeather.CLOUDY, new List<EnvironmentParams.TIntensity>() { EnvironmentParams.TIntensity.NONE } },
                { EnvironmentParams.TWeather.RAINY, Precipitation() },
                { EnvironmentParams.TWeather.ICY, Precipitation() },
                { EnvironmentParams.TWeather.HAIL, Precipitation() },
                { EnvironmentParams.TWeather.SNOW, Precipitation() }
            };

        private static List<EnvironmentParams.TIntensity> Precipitation()
        {
            return new List<EnvironmentParams.TIntensity>()
            {
                EnvironmentParams.TIntensity.LOW,
                EnvironmentParams.TIntensity.MODERATE,
                EnvironmentParams.TIntensity.HIGH
            };
        }
    }
}
