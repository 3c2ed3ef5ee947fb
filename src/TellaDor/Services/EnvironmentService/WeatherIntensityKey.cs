/*
 * Identifies a weather and intensity pair. Unity serializes it through its two private fields, and
 * it is read-only after that. Its nested comparer lets dictionaries match two separate key objects
 * that hold the same pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Key of the settings given per weather and intensity (fog, Enviro presets, windshield ...).
    /// </summary>
    [Serializable]
    public class WeatherIntensityKey
    {
        [SerializeField] private EnvironmentParams.TWeather _weather;
        [SerializeField] private EnvironmentParams.TIntensity _intensity;

        public EnvironmentParams.TWeather Weather => _weather;

        public EnvironmentParams.TIntensity Intensity => _intensity;

        public WeatherIntensityKey(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
            _weather = weather;
            _intensity = intensity;
        }

        public class EqualityComparer : IEqualityComparer<WeatherIntensityKey>
        {
            public bool Equals(WeatherIntensityKey x, WeatherIntensityKey y)
            {
                return ReferenceEquals(x, y) || (x.Weather == y.Weather && x.Intensity == y.Intensity);
            }

            public int GetHashCode(WeatherIntensityKey obj)
            {
                // Packs the weather above the low eight bits: weather 2 with intensity 3 hashes to
                // (2 << 8) | 3 = 515. Distinct pairs give distinct hashes as long as intensities
                // stay within 0 to 255.
                return ((int) obj.Weather << 8) | (int) obj.Intensity;
            }
        }
    }
}
