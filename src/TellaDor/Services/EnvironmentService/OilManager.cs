/*
 * Sets two oil shader globals to the preset's oil intensity on Apply and zeroes them on Revert.
 * The intensity in the override is ignored.
 */
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	public class OilManager : ModifiersManager
	{
		private static Camera[] camerasWithEffects;

		private OilModifier _modifierEnvironmentDefault;

		public OilManager()
		{
			_modifierManagerType = EnvironmentParams.TModifiers.OIL;
		}

		public override void SetPresetDefault(IModifierEnvironment modifier)
		{
			_modifierEnvironmentDefault = modifier as OilModifier;
		}

		public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
		{
			// SetPresetDefault must have supplied an OilModifier first.
			Shader.SetGlobalFloat("OilAmount", _modifierEnvironmentDefault.OilIntensity);
			Shader.SetGlobalFloat("OilAssetIntensity", _modifierEnvironmentDefault.OilIntensity);
		}

		public override void Revert()
		{
			Shader.SetGlobalFloat("OilAmount", 0.0f);
			Shader.SetGlobalFloat("OilAssetIntensity", 0.0f);
		}
	}
}
