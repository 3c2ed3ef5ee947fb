/*
 * Describes a RAINY modifier asset: two glass IOR values shared by every intensity, and a list of
 * Sets, one per TIntensity. Each Sets holds water level, wetness, ripple strength, rain amount,
 * and surface and particle values. The constructor builds a default list, and Unity overwrites it
 * with saved data when the asset loads.
 */
using Assets.tellador.CommonTools.Utils;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

using static TellaDor.Services.EnvironmentService.EnvironmentParams;


namespace TellaDor.Services.EnvironmentService {
	/// <summary>
	/// Modifica propiedades de las texturas en el asfalto HDRP/URP para hacerlo que parezca mojado
	/// </summary>
	public class RainyModifier : ModifierEnvironment {
		[Title("Modificadores de lluvia")]
		[SerializeField]
		private List<Sets> _sets;
		/// <summary>
		/// These two values sit outside Sets, so they do not vary with intensity.
		/// </summary>
		[SerializeField]
		private float _rainGlassIOR;
		[SerializeField]
		private float _staticRainGlassIOR;

		/// <summary>
		/// _sets starts null, so this branch always runs. It creates one Sets per Enum.GetValues
		/// entry and stamps its Intensity, replacing the MODERATE default.
		/// </summary>
		RainyModifier() {
			_modifierType = TModifiers.RAINY;
			if(_sets is null) {
				var values = (TIntensity[])Enum.GetValues(typeof(TIntensity));
				_sets = new List<Sets>();
				for (int i = 0; i < values.Length; i++) {
					var set = new Sets();
					set.Intensity = values[i];
					_sets.Add(set);
				}
			}
			
		}

		public override TModifiers ModifierType => _modifierType;

		public float RainGlassIor { get => _rainGlassIOR; }
		public float StaticRainGlassIor { get => _staticRainGlassIOR; }
		public List<Sets> SetsModifier { get => _sets; set => _sets = value; }

		[Serializable]
		public class Sets {
			/// <summary>
			/// These four fields are public and default to 1, so a new Sets gives full water level,
			/// wetness, ripple and rain. Water level alone may go up to 1.25 in the inspector. Code
			/// can write these fields directly even though their properties are read-only.
			/// </summary>
			[Tooltip("You can control global water level (multiplied by material value)"), SerializeField, Range(0, 1.25f)]
			public float _waterLevel = 1f;
			[Tooltip("You can control global wetness (multiplied by material value)"), SerializeField, Range(0, 1)]
			public float _wetnessAmount = 1f;
			[Tooltip("Multiplier of water flow ripple normalmap"), SerializeField, Range(0, 1)]
			public float _flowBumpStrength = 1f;
			[Tooltip("You can control global rain intensity"), SerializeField, Range(0, 1)]
			public float _rainIntensity = 1f;
			[SerializeField, Range(0, 1), Tooltip("Intensidad de suelo mojado de 0 a 1")]
			private float _wetAssetIntensity;
			[SerializeField, Tooltip("Define si hay o no particulas en el clima")]
			private bool _weatherParticles;
			[SerializeField]
			private MicrosplatWaterModifier.MicrosplatWaterProperties _microsplatWaterProperties;
			[SerializeField, Range(0, 1)]
			private float _staticRainIntensity;
			[SerializeField, Range(0, 1)]
			private float _rainRefractionIntensity;
			/// <summary>
			/// The constructor sets this for each entry in the default list, so MODERATE applies
			/// only to a Sets created elsewhere.
			/// </summary>
			[SerializeField]
			private TIntensity _intensity = TIntensity.MODERATE;
			[SerializeField]
			private Vector2 _burstParticles;
			[SerializeField, Range(-1, 1)]
			private float _startSpeedParticles;

			public float WaterLevel { get => _waterLevel; }
			public float WetnessAmount { get => _wetnessAmount; }
			public float FlowBumpStrength { get => _flowBumpStrength; }
			public float RainIntensity { get => _rainIntensity; }
			public float WetAssetIntensity { get => _wetAssetIntensity; }
			public bool WeatherParticles { get => _weatherParticles; }
			public MicrosplatWaterModifier.MicrosplatWaterProperties MicrosplatWaterProperties { get => _microsplatWaterProperties; }
			public float StaticRainIntensity { get => _staticRainIntensity; }
			public float RainRefractionIntensity { get => _rainRefractionIntensity; }
			public TIntensity Intensity { get => _intensity; set => _intensity = value; }

            public Vector2 BurstParticles { get => _burstParticles; }
            public float StartSpeedParticles { get => _startSpeedParticles; }
        }
	}
}
