namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Weather, intensity and wind that the modifiers managers and the bridge managers apply to the scene.
    /// </summary>
    public class EnvironmentConfigurationParams
    {
        public EnvironmentParams.TWeather CurrentWeather { get; set; }
        public EnvironmentParams.TIntensity CurrentIntensity { get; set; }
        public EnvironmentParams.TIntensity CurrentIntensityWind { get; set; }
        public EnvironmentParams.TDirection CurrentDirectionWind { get; set; }
    }
}
