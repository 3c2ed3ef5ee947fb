/*
 * Cloudy preset type that only tags itself as CLOUDY and adds no settings of its own.
 */
using UnityEngine.Networking;
using UnityEngine.UI;

namespace TellaDor.Services.EnvironmentService
{
	[System.Serializable]
	public class CloudyModifier : ModifierEnvironment
	{
		private CloudyModifier()
		{
			_modifierType = EnvironmentParams.TModifiers.CLOUDY;
		}

		public override EnvironmentParams.TModifiers ModifierType => _modifierType;
	}
}
