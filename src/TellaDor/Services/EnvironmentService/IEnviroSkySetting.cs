using Assets.tellador.CommonTools.Utils;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Setting representing the weather intensity key and describing the Enviroweather Preset for production.
    /// To be drived by an scriptableObject inheriting. 
    /// </summary>
    public interface IEnviroSkySetting
    {
        /// <summary>
        /// Keyed by WeatherIntensityKey, giving one preset per weather-intensity entry.
        /// </summary>
        SerializeDictionary<WeatherIntensityKey, EnviroWeatherPreset> EnviroSkyPreset { get; }
    }
}
