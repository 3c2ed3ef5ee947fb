/*
 * Describes a SNOW modifier asset as a list of Sets, one per TIntensity. Each Sets carries snow
 * and particulate property blocks; snow, winter, cone and glass intensities; covering parameters;
 * two parallel overlay groups; particle burst and speed; and driving flags. The constructor seeds
 * the list, and serialized data replaces it on load. Only the list, each Sets' Intensity and its
 * ModifiersNeeded can be set from code.
 */
using Assets.tellador.CommonTools.Utils;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

using static TellaDor.Services.EnvironmentService.EnvironmentParams;


namespace TellaDor.Services.EnvironmentService {
	/// <summary>
	/// Modifica propiedades de las texturas en el suelo HDRP/URP para simular la nieve
	/// </summary>
	public partial class SnowModifier : ModifierEnvironment {
		[Title("Modificadores de nieve")]
		[SerializeField]
		private List<Sets> _sets;

		/// <summary>
		/// _sets has no initializer, so it is null here and the branch always runs. For example, if
		/// GetValues yields three members, the list holds three Sets, each with its Intensity set
		/// to one member in that order.
		/// </summary>
		SnowModifier() {
			_modifierType = TModifiers.SNOW;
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

		/// <summary>
		/// The setter replaces the whole list without any check, so a list missing an intensity is
		/// stored exactly as given.
		/// </summary>
		public List<Sets> SetsModifier {
			set => _sets = value;
			get => _sets;
		}

		public override TModifiers ModifierType => _modifierType;

		[Serializable]
		public partial class Sets {
			[SerializeField]
			private MicrosplatSnowModifier.MicrosplatSnowProperties _microsplatSnowProperties;
			[SerializeField]
			private MicrosplatParticulateModifier.MicrosplatParticulateProperties _microsplatParticulateProperties;
			[SerializeField, Range(0, 1), Tooltip("Intensidad de suelo mojado de 0 a 1")]
			private float _snowIntensity;
			[SerializeField, Range(0, 1), Tooltip("Intensidad del terreno nevado de 0 a 1")]
			private float _winterIntensity;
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
			[SerializeField, Range(0, 1)]
			private float _snowConeIntensity;
			[SerializeField, Range(0, 1)]
			private float _snowGlassIntensity;
			/// <summary>
			/// This group and the unsuffixed one below mirror each other, each with a flag, a
			/// Vector4 and two opacities. The unsuffixed flag starts true and the F flag starts
			/// false, so only the unsuffixed group is on in a new Sets.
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
			[SerializeField, Range(0, 1)]
			private float _staticRainIntensity;
			[SerializeField, Range(0, 1)]
			private float _rainRefractionIntensity;
			/// <summary>
			/// MODERATE holds only for a Sets built elsewhere, because the constructor stamps each
			/// default entry with its own intensity.
			/// </summary>
			[SerializeField]
			private TIntensity _intensity = TIntensity.MODERATE;
			[SerializeField]
			private Vector2 _burstParticles;
			/// <summary>
			/// Range limits only the inspector slider, so stored values outside -1 to 1 pass
			/// through the getter unchanged.
			/// </summary>
			[SerializeField, Range(-1, 1)]
			private float _startSpeedParticles;
			/// <summary>
			/// These three flags default to false, so a new Sets marks no cautious-driving
			/// infractions, no adverse weather and no wiper requirement until they are set in the
			/// inspector.
			/// </summary>
			[Tooltip("Define si en esta configuracion deben activarse las infracciones de conduccion imprudente"), SerializeField]
			private bool _cautiousDriving;
			[Tooltip("Define si esta configuracion se considera meteorologia adversa"), SerializeField]
			private bool _badWeather;
			[Tooltip("Define si en esta configuracion el usuario debe activar los limpiarparabrisas"), SerializeField]
			private bool _wipersRequired;
			/// <summary>
			/// Starts as an empty list. Apart from _intensity, it is the only Sets field with a
			/// setter.
			/// </summary>
			[SerializeField]
			protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();
			
			public float StartSpeedParticles { get => _startSpeedParticles; }
			public List<ModifierEnvironment> ModifiersNeeded { get => _modifiersNeeded; set => _modifiersNeeded = value; }
			public TIntensity Intensity { get => _intensity; set => _intensity = value; }
			public MicrosplatSnowModifier.MicrosplatSnowProperties MicrosplatSnowProperties { get => _microsplatSnowProperties; }
			public MicrosplatParticulateModifier.MicrosplatParticulateProperties MicrosplatParticulateProperties { get => _microsplatParticulateProperties; }
			public float SnowIntensity { get => _snowIntensity; }
			public float SnowConeIntensity { get => _snowConeIntensity; }
			public float SnowGlassIntensity { get => _snowGlassIntensity; }
			public float Covering { get => _covering; }
			public float CoveringDensity { get => _coveringDensity; }
			public Color CoveringColor { get => _coveringColor; }
			public float SpecularCoveringIntensity { get => _specularCoveringIntensity; }
			public float GlossCoveringIntensity { get => _glossCoveringIntensity; }
			public bool ActivateFar { get => _activateFar; }
			public Vector4 SpeedXyScaleZwF { get => _speedXYScaleZWF; }
			public float Opacity0F { get => _opacity0F; }
			public float Opacity1F { get => _opacity1F; }
			public bool ActivateNear { get => _activateNear; }
			public Vector4 SpeedXyScaleZw { get => _speedXYScaleZW; }
			public float Opacity0 { get => _opacity0; }
			public float Opacity1 { get => _opacity1; }
			public float StaticRainIntensity { get => _staticRainIntensity; }
			public float RainRefractionIntensity { get => _rainRefractionIntensity; }
			public bool BadWeather { get => _badWeather; }
			public bool CautiousDriving { get => _cautiousDriving; }
			public bool WipersRequired { get => _wipersRequired; }
            public Vector2 BurstParticles { get => _burstParticles; }
            public float WinterIntensity { get => _winterIntensity; }
        }
	}
}
