/*
 * Serializable aquaplaning preset holding a wet-ground intensity, MicroSplat water properties and
 * a list of other modifiers. While it is in the applied modifiers list, the rain and hail managers
 * skip their own wet-ground and water updates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services.EnvironmentService
{
	public class AquaplaningModifier : ModifierEnvironment
	{
		[SerializeField][Range(0.0f, 1.0f)][Tooltip("Intensidad de suelo mojado de 0 a 1")]
		private float _wetAssetIntensity;
		[SerializeField] private MicrosplatWaterModifier.MicrosplatWaterProperties _microsplatWaterProperties;
		/// <summary>
		/// Exposed as read-write through ModifiersNeeded, so callers can replace the whole list.
		/// </summary>
		[SerializeField]
		protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();

		public AquaplaningModifier()
		{
			_modifierType = EnvironmentParams.TModifiers.AQUAPLANING;
		}

		public override EnvironmentParams.TModifiers ModifierType => _modifierType;
		
		public float WetAssetIntensity => _wetAssetIntensity;
		public MicrosplatWaterModifier.MicrosplatWaterProperties MicrosplatWaterProperties => _microsplatWaterProperties;
		public List<ModifierEnvironment> ModifiersNeeded
		{
			get => _modifiersNeeded;
			set => _modifiersNeeded = value;
		}
	}
}
