using TellaDor.Services.EnvironmentService;
using UnityEngine;

namespace TellaDor.Vehicles
{
    /// <summary>
    /// State of the glass of the user vehicle, in the glass shader's properties of the vehicle's skinned mesh (set
    /// through its property block): the rain of the current weather on the outside (none while the rain cannot
    /// fall on it, under a roof) and the state of the inside (broken or covered with mud). Each glass shader has
    /// its helper (WindshieldManager picks it from the shader of the vehicle's glass).
    /// </summary>
    public abstract class GlassHelper
    {
        public const string BrokenGlassShaderProperty = "_BrokenIntensity";
        public const string MudGlassShaderProperty = "_MudIntensity";
        public const string MudColorShaderProperty = "_MudColor";
        public const string RainRefractionIntensityShaderProperty = "_RainRefractionIntensity";
        public const string RainDropIntensityShaderProperty = "_RainDropIntensity";
        public const string GlobalDynamicRainIntensityShaderProperty = "WindshieldIntensity";
        public const string TimeSpeedShaderProperty = "_TimeSpeed";
        public const string DistortionShaderProperty = "_Distortion";
        public const string DynamicDropsGridShaderProperty = "_DynamicDropsGrid";
        public const string DynamicDropSizeShaderProperty = "_DynamicDropSize";
        public const string VahoShaderProperty = "_Vaho";
        public const string StaticDropsGridShaderProperty = "_StaticDropsGrid";
        public const string StaticDropSizeShaderProperty = "_StaticDropSize";
        public const string BlurShaderProperty = "_Blur";
        public const string SpeedBlurShaderProperty = "_SpeedBlur";
        public const string WiperRangeShaderProperty = "_WiperRange";
        public const string WiperPositionShaderProperty = "_WiperPosition";
        public const string WiperIntensityForwardShaderProperty = "_WiperIntensityForward";
        public const string WiperIntensityReverseShaderProperty = "_WiperIntensityReverse";

        protected const string LogTag = "GlassHelper";

        protected readonly IEnvironmentService environmentService;
        protected readonly SkinnedMeshRenderer glassMesh;
        protected readonly EnvironmentSetting setting;

        private readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

        /// <summary>
        /// Whether the rain can fall on the glass (not while the vehicle is under a roof).
        /// </summary>
        public bool RainFallAllowed { get; set; } = true;

        protected GlassHelper(IEnvironmentService environmentService, SkinnedMeshRenderer glassMesh, EnvironmentSetting setting)
        {
            this.environmentService = environmentService;
            this.glassMesh = glassMesh;
            this.setting = setting;
        }

        /// <summary>
        /// Puts on the glass the rain of the weather at the current intensity, or takes it off while the rain
        /// cannot fall on the glass.
        /// </summary>
        public void OnWeather(EnvironmentParams.TWeather weather)
        {
            if (!RainFallAllowed)
            {
                DisabledOnWeather();
                return;
            }
            ApplyWeather(weather, environmentService.EnvironmentConfig.CurrentIntensity);
        }

        /// <summary>
        /// Takes the rain off the glass.
        /// </summary>
        public virtual void DisabledOnWeather()
        {
            SetFloat(RainRefractionIntensityShaderProperty, 0f);
        }

        /// <summary>
        /// Inside of the glass: broken, covered with mud, or normal (clean).
        /// </summary>
        public void SetInteriorGlassState(GLASS_STATE glassState)
        {
            SetFloat(BrokenGlassShaderProperty, glassState == GLASS_STATE.BROKEN ? 1f : 0f);
            SetFloat(MudGlassShaderProperty, glassState == GLASS_STATE.MUD ? 1f : 0f);
        }

        protected virtual void ApplyWeather(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
            SetFloat(RainRefractionIntensityShaderProperty, GetRainOnGlass(weather, intensity).RainRefractionIntensity);
        }

        /// <summary>
        /// Rain on the glass of a weather at an intensity, from the modifier of its precipitation (rain for the
        /// rainy weathers, hail, snow) in the scenery's environment setting; none for the dry weathers.
        /// </summary>
        protected RainOnGlass GetRainOnGlass(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
            EnvironmentParams.TModifiers modifierType;
            switch (weather)
            {
                case EnvironmentParams.TWeather.RAINY:
                case EnvironmentParams.TWeather.STORM:
                case EnvironmentParams.TWeather.THUNDERSTORM:
                    modifierType = EnvironmentParams.TModifiers.RAINY;
                    break;
                case EnvironmentParams.TWeather.HAIL:
                    modifierType = EnvironmentParams.TModifiers.HAIL;
                    break;
                case EnvironmentParams.TWeather.SNOW:
                    modifierType = EnvironmentParams.TModifiers.SNOW;
                    break;
                default:
                    return new RainOnGlass();
            }

            IModifierEnvironment modifier;
            if (ObjectUtil.IsNull(setting) || !setting.GetModifier(modifierType, out modifier))
            {
                Debug.LogWarning(LogTag + ": no " + modifierType + " modifier in the environment setting");
                return new RainOnGlass();
            }

            int index = (int)intensity;
            if (modifier is RainyModifier rainy)
            {
                RainyModifier.Sets sets = rainy.SetsModifier[index];
                return new RainOnGlass(sets.RainIntensity, sets.StaticRainIntensity, sets.RainRefractionIntensity);
            }
            if (modifier is HailModifier hail)
            {
                HailModifier.Sets sets = hail.SetsModifier[index];
                return new RainOnGlass(sets.HailIntensity, sets.StaticRainIntensity, sets.RainRefractionIntensity);
            }
            SnowModifier.Sets snowSets = ((SnowModifier)modifier).SetsModifier[index];
            return new RainOnGlass(0f, snowSets.StaticRainIntensity, snowSets.RainRefractionIntensity);
        }

        protected void SetFloat(string property, float value)
        {
            glassMesh.GetPropertyBlock(block);
            block.SetFloat(property, value);
            glassMesh.SetPropertyBlock(block);
        }

        /// <summary>
        /// Rain on the glass: the falling drops, the rain that stays on the glass and the refraction of the rain.
        /// </summary>
        protected struct RainOnGlass
        {
            public readonly float DropIntensity;
            public readonly float StaticRainIntensity;
            public readonly float RainRefractionIntensity;

            public RainOnGlass(float dropIntensity, float staticRainIntensity, float rainRefractionIntensity)
            {
                DropIntensity = dropIntensity;
                StaticRainIntensity = staticRainIntensity;
                RainRefractionIntensity = rainRefractionIntensity;
            }
        }
    }
}
