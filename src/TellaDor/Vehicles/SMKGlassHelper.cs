using TellaDor.Services.EnvironmentService;
using UnityEngine;

namespace TellaDor.Vehicles
{
    /// <summary>
    /// Glass helper of the SMK glass shader (CustomShaders/Vehicles/SMKGlass), whose rain is the rain that stays
    /// on the glass and its refraction.
    /// </summary>
    public class SMKGlassHelper : GlassHelper
    {
        public const string StaticRainIntensityShaderProperty = "_StaticRainIntensity";

        public SMKGlassHelper(IEnvironmentService environmentService, GameObject owner, SkinnedMeshRenderer glassMesh, EnvironmentSetting setting)
            : base(environmentService, glassMesh, setting)
        {
        }

        public override void DisabledOnWeather()
        {
            base.DisabledOnWeather();
            SetFloat(StaticRainIntensityShaderProperty, 0f);
        }

        protected override void ApplyWeather(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
            base.ApplyWeather(weather, intensity);
            SetFloat(StaticRainIntensityShaderProperty, GetRainOnGlass(weather, intensity).StaticRainIntensity);
        }
    }
}
