/*
 * Describes a HAIL modifier asset as a list of Sets, one per TIntensity value. Each Sets holds the
 * surface, particle and overlay values for that intensity, plus flags for cautious-driving
 * infractions, adverse weather and required wipers. The constructor builds a default list, and
 * Unity overwrites it with any saved list when the asset loads.
 */
using Assets.tellador.CommonTools.Utils;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

using static TellaDor.Services.EnvironmentService.EnvironmentParams;


namespace TellaDor.Services.EnvironmentService {
	/// <summary>
	/// Modifica propiedades de las texturas en el suelo HDRP/URP para simular el pavimento humedo
	/// </summary>
	public class HailModifier : ModifierEnvironment {
		[Title("Modificadores de pedrisco")]
		[SerializeField]
		private List<Sets> _sets;

		/// <summary>
		/// _sets has no initializer, so it is null during construction and this branch always runs.
		/// It creates one Sets per entry, in the order Enum.GetValues returns them, and stamps each
		/// entry's Intensity. For example, an enum with three members gives three entries whose
		/// Intensity values match those members.
		/// </summary>
		HailModifier() {
			_modifierType = TModifiers.HAIL;
			if(_sets == null) {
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

		public List<Sets> SetsModifier { get => _sets; set => _sets = value; }

		/// <summary>
		/// Only Intensity and ModifiersNeeded have setters. Every other value is set through the
		/// inspector or serialized data and read through getters.
		/// </summary>
		[Serializable]
		public class Sets {
			[SerializeField, Range(0, 1), Tooltip("Intensidad de lluvia de 0 a 1")]
			private float _hailIntensity;
			[SerializeField, Range(0, 1), Tooltip("Intensidad de suelo mojado de 0 a 1")]
			private float _wetAssetIntensity;
			[SerializeField, Tooltip("Define si hay o no particulas en el clima")]
			private bool _weatherParticles;
			/// <summary>
			/// The F-suffixed fields and the unsuffixed ones below form two parallel groups, each
			/// with an activation flag, a Vector4 and two opacities. The unsuffixed group, read
			/// through ActivateNear, starts enabled, and the F group starts disabled.
			/// </summary>
			[SerializeField]
			private bool _activateFar;
			[SerializeField]
			private Vector4 _speedXYScaleZWF;
			[SerializeField]
			private float _opacity0F;
			[SerializeField]
			private float _opacity1F;
			[SerializeField]
			private bool _activateNear = true;
			[SerializeField]
			private Vector4 _speedXYScaleZW;
			[SerializeField]
			private float _opacity0;
			[SerializeField]
			private float _opacity1;
			[SerializeField]
			private MicrosplatWaterModifier.MicrosplatWaterProperties _microsplatWaterProperties;
			[SerializeField, Range(0, 1)]
			private float _staticRainIntensity;
			[SerializeField, Range(0, 1)]
			private float _rainRefractionIntensity;
			[SerializeField]
			private Vector2 _burstParticles;
			/// <summary>
			/// Range limits only the inspector slider, so code or serialized data can store values
			/// outside -1 to 1.
			/// </summary>
			[SerializeField, Range(-1, 1)]
			private float _startSpeedParticles;
			/// <summary>
			/// MODERATE applies only to a Sets created elsewhere, because the constructor
			/// overwrites it in the default list.
			/// </summary>
			[SerializeField]
			private TIntensity _intensity = TIntensity.MODERATE;
			[Tooltip("Define si en esta configuracion deben activarse las infracciones de conduccion imprudente"), SerializeField]
			private bool _cautiousDriving;
			[Tooltip("Define si esta configuracion se considera meteorologia adversa"), SerializeField]
			private bool _badWeather;
			[Tooltip("Define si en esta configuracion el usuario debe activar los limpiarparabrisas"), SerializeField]
			private bool _wipersRequired;
			[SerializeField]
			protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();

			public TIntensity Intensity { get => _intensity; set => _intensity = value; }
			public float HailIntensity { get => _hailIntensity;  }
			public float WetAssetIntensity { get => _wetAssetIntensity; }
			public bool WeatherParticles { get => _weatherParticles; }
			public bool ActivateFar { get => _activateFar; }
			public Vector4 SpeedXyScaleZwF { get => _speedXYScaleZWF; }
			public float Opacity0F { get => _opacity0F; }
			public float Opacity1F { get => _opacity1F; }
			public bool ActivateNear { get => _activateNear; }
			public Vector4 SpeedXyScaleZw {get => _speedXYScaleZW; }
			public float Opacity0 { get => _opacity0; }
			public float Opacity1 { get => _opacity1;}
			public float StaticRainIntensity { get => _staticRainIntensity; }
			public float RainRefractionIntensity { get => _rainRefractionIntensity; }
			public bool BadWeather { get => _badWeather; }
            public bool CautiousDriving { get => _cautiousDriving; }
            public bool WipersRequired { get => _wipersRequired; }
            public MicrosplatWaterModifier.MicrosplatWaterProperties MicrosplatWaterProperties { get => _microsplatWaterProperties; }
            public float StartSpeedParticles { get => _startSpeedParticles; }
            public List<ModifierEnvironment> ModifiersNeeded { get => _modifiersNeeded; set => _modifiersNeeded = value; }
            public Vector2 BurstParticles { get => _burstParticles; }
		}
	}
}
