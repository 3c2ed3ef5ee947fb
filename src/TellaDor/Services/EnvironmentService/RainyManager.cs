/*
 * Applies rain for the override's intensity. The rain intensity globals and the particle flag are
 * always set. Wet-asset intensity and MicroSplat water are set only when no aquaplaning modifier
 * is applied. Revert zeroes the rain values and wetness, and restores the water defaults under the
 * same condition.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services.EnvironmentService
{
	public class RainyManager : ModifiersManager
	{
		private MicrosplatWaterModifier _microsplatWaterModifier;
		private RainyModifier _modifierEnvironmentDefault;
		
		public RainyManager()
		{
			_modifierManagerType = EnvironmentParams.TModifiers.RAINY;
			_microsplatWaterModifier = new MicrosplatWaterModifier();
		}
		
		public override void SetPresetDefault(IModifierEnvironment modifier)
		{
			_modifierEnvironmentDefault = modifier as RainyModifier;
		}

		public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
		{
			// The intensity enum value indexes SetsModifier, so each intensity needs an entry.
			RainyModifier.Sets sets = _modifierEnvironmentDefault.SetsModifier[(int) environmentConfigurationOverride.CurrentIntensity];
			
			Shader.SetGlobalFloat("_RainIntensity", sets.RainIntensity);
			Shader.SetGlobalFloat("RainIntensity", sets.RainIntensity);
			Shader.SetGlobalFloat("RainAmount", sets.RainIntensity);
			Shader.SetGlobalFloat("_WeatherParticles",sets.WeatherParticles ? 1 : 0);

			// An applied aquaplaning modifier keeps control of wet surfaces and water.
			foreach (IModifierEnvironment modifier in _envService.EnvironmentConfig.ModifiersApplied)
			{
				if (modifier is AquaplaningModifier)
				{
					return;
				}
			}

			Shader.SetGlobalFloat("RainAssetIntensity", sets.WetAssetIntensity);
			
			_microsplatWaterModifier.Update(sets.MicrosplatWaterProperties.puddle_params, sets.MicrosplatWaterProperties.stream_max, sets.MicrosplatWaterProperties.rain_intensity);
		}
		
		public override void Revert()
		{
			Shader.SetGlobalFloat("RainAmount", 0);
			Shader.SetGlobalFloat("_RainIntensity", 0);
			Shader.SetGlobalFloat("RainIntensity", 0);
			Shader.SetGlobalFloat("_WeatherParticles", 0);
			
			// In Revert, wetness is zeroed before the aquaplaning check, so it is cleared even
			// when aquaplaning is applied. Water defaults are restored only without aquaplaning.
			Shader.SetGlobalFloat("RainAssetIntensity", 0.0f); 
			Shader.SetGlobalFloat("_StaticRainIntensity", 0.0f);

			foreach (IModifierEnvironment modifier in _envService.EnvironmentConfig.ModifiersApplied)
			{
				if (modifier is AquaplaningModifier)
				{
					return;
				}
			}
			

			Shader.SetGlobalFloat("RainAssetIntensity", 0.0f); 
			_microsplatWaterModifier.Update(
				_microsplatWaterModifier.DefaultPuddleParams,
				_microsplatWaterModifier.DefaultStreamMax,
				_microsplatWaterModifier.DefaultRainIntensity);
		}
	}
}
