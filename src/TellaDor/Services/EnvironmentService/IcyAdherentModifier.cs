/*
 * Stores, as an ICY_ADHERENCE ModifierEnvironment asset, one intensity plus covering amount,
 * density, color, and specular and gloss strengths, with each number ranged 0 to 1 in the
 * inspector. It also holds a list of other modifier assets. Only that list has a setter; the other
 * values are set in the inspector and read through getters.
 */
using Assets.tellador.CommonTools.Utils;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.Services.EnvironmentService {
	/// <summary>
	/// Modifica propiedades de las texturas en el asfalto HDRP/URP
	/// </summary>
	public partial class IcyAdherentModifier : ModifierEnvironment {
		[Title("Modificador de adherencia por hielo")]
		[Tooltip("Intensidad de suelo IcyAdherenceEnvironment de 0 a 1"), SerializeField, Range(0, 1)]
		private float _icyAdherenceIntensity;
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
        /// <summary>
        /// Starts empty, so readers get a list rather than null until the setter replaces it.
        /// </summary>
        [SerializeField]
		protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();

		public IcyAdherentModifier() {
			_modifierType = TModifiers.ICY_ADHERENCE;
		}

		public override TModifiers ModifierType => _modifierType;

		public float IcyAdherenceIntensity { get => _icyAdherenceIntensity; }
		public float Covering { get => _covering; }
		public float CoveringDensity { get => _coveringDensity; }
		public Color CoveringColor { get => _coveringColor; }
		public float SpecularCoveringIntensity { get => _specularCoveringIntensity; }
		public float GlossCoveringIntensity { get => _glossCoveringIntensity; }
		public List<ModifierEnvironment> ModifiersNeeded { get => _modifiersNeeded; set => _modifiersNeeded = value; }
	}
}
