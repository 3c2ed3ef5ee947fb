/*
 * Holds windshield settings for each weather and intensity pair as a serialized asset. The
 * constructor seeds the dictionary with one null-valued key for each pair in
 * EnvironmentConditions.IntensityDefault, so a new asset starts with every slot present and ready
 * to fill.
 */
using Assets.tellador.CommonTools.Utils;
using TellaDor.Services.EnvironmentService;
using UnityEngine;

namespace TellaDor.Vehicles
{
    [CreateAssetMenu(fileName = "WindshieldConfig.asset", menuName = "Windshield Config", order = 600)]
    [System.Serializable]
    public class WindshieldConfig : ScriptableObject
    {
        [SerializeField]
        private SerializeDictionaryWindshield _setting = new SerializeDictionaryWindshield();

        [System.Serializable]
        public class SerializeDictionaryWindshield : SerializeDictionary<WeatherIntensityKey, WindshieldSetting>
        {
            public SerializeDictionaryWindshield() : base(new WeatherIntensityKey.EqualityComparer())
            {
            }
        }

        public WindshieldConfig()
        {
            var weathers = EnvironmentConditions.IntensityDefault.Count;

            // Indices 0 to Count-1 are cast to TWeather, so the enum values must run from 0
            // without gaps to match IntensityDefault's keys.
            for (var weatherIndex = 0; weatherIndex < weathers; weatherIndex++)
            {
                var weather = (EnvironmentParams.TWeather)weatherIndex;
                var intensities = EnvironmentConditions.IntensityDefault[weather]; 
                for (var intensityIndex = 0; intensityIndex < intensities.Count; intensityIndex++)
                {
                    var intensity = intensities[intensityIndex];

                    var weatherIntensity = new WeatherIntensityKey(weather, intensity);

                    // Pairs already present are skipped, so an intensity listed twice for one
                    // weather adds only one entry.
                    if (!Setting.ContainsKey(weatherIntensity))
                    {
                        Setting.Add(weatherIntensity, null);
                    }
                }
            }
        }

        public SerializeDictionary<WeatherIntensityKey, WindshieldSetting> Setting => _setting;
    }
}
