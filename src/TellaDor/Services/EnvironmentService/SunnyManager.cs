/*
 * Registers the SUNNY type and stores its preset, but Apply, Revert and Dispose are empty, so
 * turning it on or off has no effect of its own.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services.EnvironmentService
{
	public class SunnyManager : ModifiersManager
	{
		private SunnyModifier _modifierEnvironmentDefault;

		public SunnyManager()
		{
			_modifierManagerType = EnvironmentParams.TModifiers.SUNNY;
		}

		public override void SetPresetDefault(IModifierEnvironment modifier)
		{
			_modifierEnvironmentDefault = modifier as SunnyModifier;
		}

		public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
		{
		}

		public override void Revert()
		{
		}

		public override void Dispose()
		{
		}
	}
}
