/*
 * Describes an ICY modifier asset that holds one ice intensity and two property blocks, one of the
 * MicrosplatSnowModifier type and one of the MicrosplatParticulateModifier type, all exposed
 * read-only.
 */
using Assets.tellador.CommonTools.Utils;
using Sirenix.OdinInspector;
using UnityEngine;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.Services.EnvironmentService {
	/// <summary>
	/// Modifica propiedades de las texturas en el asfalto HDRP/URP
	/// </summary>
	public class IcyModifier : ModifierEnvironment {
		[Title("Modificador de hielo")]
		[SerializeField, Tooltip("Intensidad de suelo mojado de 0 a 1"), Range(0, 1)]
		private float _icyIntensity;
		/// <summary>
		/// Each SnowModifier.Sets carries the same two block types, so ice and snow presets
		/// describe the terrain with the same property shapes.
		/// </summary>
		[SerializeField]
		private MicrosplatSnowModifier.MicrosplatSnowProperties _microsplatSnowProperties;
		[SerializeField]
		private MicrosplatParticulateModifier.MicrosplatParticulateProperties _microsplatParticulateProperties;

		public IcyModifier() {
			_modifierType = TModifiers.ICY;
		}

		public override TModifiers ModifierType => _modifierType;

		public float IcyIntensity { get => _icyIntensity; }

		public MicrosplatSnowModifier.MicrosplatSnowProperties MicrosplatSnowProperties { get => _microsplatSnowProperties; }

		public MicrosplatParticulateModifier.MicrosplatParticulateProperties MicrosplatParticulateProperties { get => _microsplatParticulateProperties; }
	}
}
