/*
 * Stores, as an OIL ModifierEnvironment asset, an oil intensity and covering parameters for the
 * surface, plus a list of other modifier assets. Every value except that list is read-only from
 * code.
 */
using Assets.tellador.CommonTools.Utils;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.Services.EnvironmentService {
	/// <summary>
	/// Modifica propiedades de las texturas en el asfalto HDRP/URP
	/// </summary>
	public partial class OilModifier : ModifierEnvironment {
		[Title("Modificador de aceite")]
		[SerializeField, Tooltip("Intensidad de suelo oil de 0 a 1"), Range(0, 1)]
		private float _oilIntensity;
		/// <summary>
		/// Range constrains only the inspector slider, so serialized or scripted values outside 0
		/// to 1 are not clamped here.
		/// </summary>
		[SerializeField, Range(0, 1)]
		private float _covering;
		[SerializeField, Range(0, 1)]
		private float _coveringDensity;
		[SerializeField]
		private Color _coveringColor;
		[SerializeField, Range(0, 1)]
		private float _specularCoveringIntensity;
		[SerializeField, Range(0, 1)]
		private float _glossCoveringIntensity;
		[SerializeField]
		protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();
		/// <summary>
		/// The constructor is private, so code outside this class cannot call new on it. The type
		/// tag is set here before any saved data is applied.
		/// </summary>
		private OilModifier() {
			_modifierType = TModifiers.OIL;
		}

		public override TModifiers ModifierType => _modifierType;

		public float OilIntensity { get => _oilIntensity; }

		public float Covering { get => _covering; }

		public float CoveringDensity { get => _coveringDensity; }

		public Color CoveringColor { get => _coveringColor; }

		public float SpecularCoveringIntensity { get => _specularCoveringIntensity; }

        public float GlossCoveringIntensity { get => _glossCoveringIntensity; }

		public List<ModifierEnvironment> ModifiersNeeded { get => _modifiersNeeded; set => _modifiersNeeded = value; }
	}
}
