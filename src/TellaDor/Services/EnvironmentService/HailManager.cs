/*
 * Applies hail shader globals for the override's intensity. Unless an aquaplaning modifier is
 * applied, it also wets the ground and updates MicroSplat water. Revert zeroes the hail values
 * and, under the same condition, clears wetness and restores the water defaults. SetPresetDefault
 * must have supplied a HailModifier first.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services.EnvironmentService
{
	public class HailManager : ModifiersManager
	{
		private MicrosplatWaterModifier _microsplatWaterModifier;
		private HailModifier _modifierEnvironmentDefault;
		
		public HailManager()
		{
			_modifierManagerType = EnvironmentParams.TModifiers.HAIL;
			_microsplatWaterModifier = new MicrosplatWaterModifier();
		}
		
		public override void SetPresetDefault(IModifierEnvironment modifier)
		{
			_modifierEnvironmentDefault = modifier as HailModifier;
		}

		public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
		{
			// The intensity enum value is the index into SetsModifier, so each intensity needs an
			// entry.
			HailModifier.Sets sets = _modifierEnvironmentDefault.SetsModifier[(int) environmentConfigurationOverride.CurrentIntensity];
			
			Shader.SetGlobalFloat("_HailIntensity", sets.HailIntensity);
			Shader.SetGlobalFloat("HailConeIntensity", sets.HailIntensity);
			Shader.SetGlobalFloat("_WeatherParticles", sets.WeatherParticles ? 1 : 0);

			// An applied AquaplaningModifier keeps control of the wet-ground and water settings,
			// so hail leaves them untouched. The hail globals above are set in either case.
			foreach (IModifierEnvironment modifier in _envService.EnvironmentConfig.ModifiersApplied)
			{
				if (modifier is AquaplaningModifier)
				{
					return;
				}
			}

			Shader.SetGlobalFloat("RainAssetIntensity", sets.WetAssetIntensity);
			Shader.SetGlobalFloat("RainAmount", sets.WetAssetIntensity);
			
			_microsplatWaterModifier.Update(sets.MicrosplatWaterProperties.puddle_params, sets.MicrosplatWaterProperties.stream_max, sets.MicrosplatWaterProperties.rain_intensity);
		}
		public override void Revert()
		{
			Shader.SetGlobalFloat("_HailIntensity", 0);
			Shader.SetGlobalFloat("HailConeIntensity", 0);
			Shader.SetGlobalFloat("_WeatherParticles", 0);

			foreach (IModifierEnvironment modifier in _envService.EnvironmentConfig.ModifiersApplied)
			{
				if (modifier is AquaplaningModifier)
				{
					return;
				}
			}

			// Reached only without aquaplaning. It clears wetness and restores the water defaults
			// held by the helper made in the constructor.
			Shader.SetGlobalFloat("RainAssetIntensity", 0.0f);
			Shader.SetGlobalFloat("RainAmount", 0.0f);

			_microsplatWaterModifier.Update(
				_microsplatWaterModifier.DefaultPuddleParams,
				_microsplatWaterModifier.DefaultStreamMax,
				_microsplatWaterModifier.DefaultRainIntensity);	
		}
	}
}
