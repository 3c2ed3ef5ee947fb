/*
 * Applies the icy preset: one intensity goes to two shader globals, plus MicroSplat snow height
 * and the wind and snow particulate settings. Revert zeroes the globals and restores each
 * MicroSplat helper's own defaults. Unlike the snow and rain managers, it ignores the override's
 * intensity and uses the preset's single values.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services.EnvironmentService
{
	public class IcyManager : ModifiersManager
	{
		private MicrosplatSnowModifier _microsplatSnowModifier;
		private MicrosplatParticulateModifier _microsplatParticulateModifier;
		private IcyModifier _modifierEnvironmentDefault;
		const float _zeroF = 0.0f;
		
		public IcyManager()
		{
			_modifierManagerType = EnvironmentParams.TModifiers.ICY;
			_microsplatSnowModifier = new MicrosplatSnowModifier();
			_microsplatParticulateModifier = new MicrosplatParticulateModifier();
		}
		
		public override void SetPresetDefault(IModifierEnvironment modifier)
		{
			_modifierEnvironmentDefault = modifier as IcyModifier;
		}

		/// <summary>
		/// The override argument is unused. SetPresetDefault must have supplied an IcyModifier,
		/// otherwise the reads below fail.
		/// </summary>
		public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
		{
			Shader.SetGlobalFloat("IcyAmount", _modifierEnvironmentDefault.IcyIntensity);
			Shader.SetGlobalFloat("IcyAssetIntensity", _modifierEnvironmentDefault.IcyIntensity);
			
			_microsplatSnowModifier.Update(_modifierEnvironmentDefault.MicrosplatSnowProperties.snow_minmax_height);
			_microsplatParticulateModifier.Update(
				_modifierEnvironmentDefault.MicrosplatParticulateProperties.wind_particulate_rotation,
				_modifierEnvironmentDefault.MicrosplatParticulateProperties.wind_particulate_strength,
				_modifierEnvironmentDefault.MicrosplatParticulateProperties.snow_particulate_strength);
		}
		
		public override void Revert()
		{
			Shader.SetGlobalFloat("IcyAmount", _zeroF);
			Shader.SetGlobalFloat("IcyAssetIntensity", _zeroF);
			
			// The defaults come from the helper instances created in the constructor.
			_microsplatSnowModifier.Update(_microsplatSnowModifier.DefaultMinMaxHeight);
			_microsplatParticulateModifier.Update(
				_microsplatParticulateModifier.DefaultWindParticulateRotation,
				_microsplatParticulateModifier.DefaultWindParticulateStrength,
				_microsplatParticulateModifier.DefaultSnowParticulateStrength);
		}
	}
}
