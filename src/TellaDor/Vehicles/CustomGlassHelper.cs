using TellaDor.Services.EnvironmentService;
using UnityEngine;

namespace TellaDor.Vehicles
{
    /// <summary>
    /// Glass helper of the custom (Amplify) glass shader (CustomShaders/Vehicles/Glass), whose rain is the drops
    /// falling on the glass and their refraction.
    /// </summary>
    public class CustomGlassHelper : GlassHelper
    {
        public CustomGlassHelper(IEnvironmentService environmentService, GameObject owner, SkinnedMeshRenderer glassMesh, EnvironmentSetting setting)
            : base(environmentService, glassMesh, setting)
        {
        }

        public override void DisabledOnWeather()
        {
            base.DisabledOnWeather();
            SetFloat(RainDropIntensityShaderProperty, 0f);
        }

        protected override void ApplyWeather(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
            base.ApplyWeather(weather, intensity);
            SetFloat(RainDropIntensityShaderProperty, GetRainOnGlass(weather, intensity).DropIntensity);
        }
    }
}
