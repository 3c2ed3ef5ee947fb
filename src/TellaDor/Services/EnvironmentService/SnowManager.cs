/*
 * Applies snow for the override's intensity to several snow shader globals, winter intensity and
 * the MicroSplat snow and particulate helpers. Revert zeroes them and restores the helper
 * defaults. SetModifier is a partial path. It writes only the non-zero values from a given
 * preset's intensity set and returns that set's list of further modifiers for the caller to
 * handle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services.EnvironmentService
{
	public class SnowManager : ModifiersManager
	{
		private MicrosplatSnowModifier _microsplatSnowModifier;
		private MicrosplatParticulateModifier _microsplatParticulateModifier;
		
		private SnowModifier _modifierEnvironmentDefault;
		const float zerof = 0.0f;
		
		public SnowManager()
		{
			_modifierManagerType = EnvironmentParams.TModifiers.SNOW;
			_microsplatSnowModifier = new MicrosplatSnowModifier();
			_microsplatParticulateModifier = new MicrosplatParticulateModifier();
		}
		
		public override void SetPresetDefault(IModifierEnvironment modifier)
		{
			_modifierEnvironmentDefault = modifier as SnowModifier;
		}

		public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
		{
			// The intensity enum value indexes SetsModifier, so each intensity needs an entry.
			SnowModifier.Sets sets = _modifierEnvironmentDefault.SetsModifier[(int) environmentConfigurationOverride.CurrentIntensity];
			
			// One value goes to five global names, and Revert zeroes all five.
			Shader.SetGlobalFloat("SnowAmount", sets.SnowIntensity);
			Shader.SetGlobalFloat("GlobalSnow", sets.SnowIntensity);
			Shader.SetGlobalFloat("SnowIntensity", sets.SnowIntensity);
			Shader.SetGlobalFloat("_SnowIntensity", sets.SnowIntensity);
			Shader.SetGlobalFloat("SnowAssetIntensity", sets.SnowIntensity);
			Shader.SetGlobalFloat("SnowConeIntensity", sets.SnowConeIntensity);
			Shader.SetGlobalFloat("_Winter", sets.WinterIntensity);
			
			_microsplatSnowModifier.Update(sets.MicrosplatSnowProperties.snow_minmax_height);
			_microsplatParticulateModifier.Update(sets.MicrosplatParticulateProperties.wind_particulate_rotation, sets.MicrosplatParticulateProperties.wind_particulate_strength, sets.MicrosplatParticulateProperties.snow_particulate_strength);
		}
		
		public override void Revert()
		{
			Shader.SetGlobalFloat("SnowAmount", zerof);
			Shader.SetGlobalFloat("GlobalSnow", zerof);
			Shader.SetGlobalFloat("SnowIntensity", zerof);
			Shader.SetGlobalFloat("_SnowIntensity", zerof);
			Shader.SetGlobalFloat("SnowAssetIntensity", zerof);
			Shader.SetGlobalFloat("SnowConeIntensity", zerof);
			Shader.SetGlobalFloat("_Winter", 0);
			
			_microsplatSnowModifier.Update(_microsplatSnowModifier.DefaultMinMaxHeight);
			_microsplatParticulateModifier.Update(
				_microsplatParticulateModifier.DefaultWindParticulateRotation,
				_microsplatParticulateModifier.DefaultWindParticulateStrength,
				_microsplatParticulateModifier.DefaultSnowParticulateStrength);
		}
		
		/// <summary>
		/// Direct cast, so a preset of another type throws. Zero values are skipped rather than
		/// written, so the previous global stays: a set with SnowIntensity 0 and WinterIntensity
		/// 0.5 changes only _Winter. Unlike Apply, it leaves SnowAmount, GlobalSnow, _SnowIntensity
		/// and MicroSplat untouched.
		/// </summary>
		public override List<ModifierEnvironment> SetModifier(IModifierEnvironment modifierEnvironment, EnvironmentParams.TIntensity intensity)
		{
			SnowModifier.Sets sets = ((SnowModifier)modifierEnvironment).SetsModifier[(int) intensity];

			if (sets.SnowIntensity != 0)
			{
				Shader.SetGlobalFloat("SnowIntensity", sets.SnowIntensity);
				Shader.SetGlobalFloat("SnowAssetIntensity", sets.SnowIntensity);
			}
			
			if (sets.SnowConeIntensity != 0)
			{
				Shader.SetGlobalFloat("SnowConeIntensity", sets.SnowConeIntensity);
			}

			if (sets.WinterIntensity != 0)
			{
				Shader.SetGlobalFloat("_Winter", sets.WinterIntensity);
			}
			
			// The caller decides what to do with the listed modifiers.
			return sets.ModifiersNeeded;
		}
	}
}
