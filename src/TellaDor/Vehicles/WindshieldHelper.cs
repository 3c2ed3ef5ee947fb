/*
 * Sets the windshield shader's drop, fog, blur and wiper-range floats from the windshield config's
 * entry for the current weather and intensity, on top of what the base glass helper applies. The
 * weather path and the disabled path both end in the same config lookup, so a missing entry leaves
 * the shader as it was.
 */
using TellaDor.Services.EnvironmentService;
using UnityEngine;

namespace TellaDor.Vehicles
{
    /// <summary>
    /// Glass helper of the windshield shader (CustomShaders/Vehicles/Windshield): besides the refraction of the
    /// rain, the look of the drops on the windshield comes from the windshield config, one setting per weather and
    /// intensity; without rain the windshield looks as in the sunny setting.
    /// </summary>
    public class WindshieldHelper : GlassHelper
    {
        private readonly WindshieldConfig windshieldConfig;

        public WindshieldHelper(IEnvironmentService environmentService, SkinnedMeshRenderer glassMesh, EnvironmentSetting setting, WindshieldConfig windshieldConfig)
            : base(environmentService, glassMesh, setting)
        {
            this.windshieldConfig = windshieldConfig;
        }

        public override void DisabledOnWeather()
        {
            base.DisabledOnWeather();
            // Runs after the base reset. If the config has no SUNNY/NONE entry, only the warning
            // is logged, and the drop values stay as the last weather left them.
            ApplyWindshieldSetting(EnvironmentParams.TWeather.SUNNY, EnvironmentParams.TIntensity.NONE);
        }

        protected override void ApplyWeather(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
            base.ApplyWeather(weather, intensity);
            // Called after the base, so the config values are the last ones written to the shader.
            ApplyWindshieldSetting(weather, intensity);
        }

        private void ApplyWindshieldSetting(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
            WindshieldSetting windshieldSetting;
            // An absent key and a key mapped to a null setting are treated alike: the warning is
            // logged and no shader float is set.
            if (!windshieldConfig.Setting.TryGetValue(new WeatherIntensityKey(weather, intensity), out windshieldSetting)
                || ObjectUtil.IsNull(windshieldSetting))
            {
                Debug.LogWarning(LogTag + ": no windshield setting for " + weather + " " + intensity);
                return;
            }

            SetFloat(TimeSpeedShaderProperty, windshieldSetting.TimeSpeed);
            SetFloat(DistortionShaderProperty, windshieldSetting.Distortion);
            SetFloat(DynamicDropsGridShaderProperty, windshieldSetting.DynamicDropsGrid);
            SetFloat(DynamicDropSizeShaderProperty, windshieldSetting.DynamicDropSize);
            SetFloat(VahoShaderProperty, windshieldSetting.Vaho);
            SetFloat(StaticDropsGridShaderProperty, windshieldSetting.StaticDropsGrid);
            SetFloat(StaticDropSizeShaderProperty, windshieldSetting.StaticDropsSize);
            SetFloat(BlurShaderProperty, windshieldSetting.Blur);
            SetFloat(SpeedBlurShaderProperty, windshieldSetting.SpeedBlur);
            SetFloat(WiperRangeShaderProperty, windshieldSetting.WiperRange);
        }
    }
}
