/*
 * Stores, as a DEGRADED_ASPHALT ModifierEnvironment asset, an intensity and covering parameters
 * for asphalt (amount, density, color, specular and gloss strength), plus a list of other modifier
 * assets. Every value except that list is read-only from code, so the values change only through
 * the inspector or serialized data.
 */
using Assets.tellador.CommonTools.Utils;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.Services.EnvironmentService {
	/// <summary>
	/// Modifica propiedades de las texturas en el asfalto degradado HDRP/URP
	/// </summary>
	public partial class DegradedAsphaltModifier : ModifierEnvironment {
		[Title("Modificador de asfalto degradado")]
		[SerializeField, Range(0, 1), Tooltip("Intensidad de suelo AsphaltEnvironment de 0 a 1")]
		private float _degradedAsphaltIntensity;
		[SerializeField, Range(0f, 1f)]
		private float _covering;
		[SerializeField, Range(0f, 1f)]
		private float _coveringDensity;
		[SerializeField]
		private Color _coveringColor;
		[SerializeField, Range(0f, 1f)]
		private float _specularCoveringIntensity;
		[SerializeField, Range(0, 1)] 
		private float _glossCoveringIntensity;
		/// <summary>
		/// Starts as an empty list rather than null. The setter can replace it with any list, null
		/// included.
		/// </summary>
		[SerializeField]
		protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();

		public DegradedAsphaltModifier() {
			_modifierType = TModifiers.DEGRADED_ASPHALT;
		}

		public override TModifiers ModifierType => _modifierType;

		public float DegradedAsphaltIntensity { get => _degradedAsphaltIntensity; }

		public float Covering { get => _covering; }
		
		public float CoveringDensity { get => _coveringDensity; }

		public Color CoveringColor { get => _coveringColor; }

		public float SpecularCoveringIntensity { get => _specularCoveringIntensity; }

		public float GlossCoveringIntensity { get => _glossCoveringIntensity; }

		public List<ModifierEnvironment> ModifiersNeeded { get => _modifiersNeeded; set => _modifiersNeeded = value; }
	}
}
