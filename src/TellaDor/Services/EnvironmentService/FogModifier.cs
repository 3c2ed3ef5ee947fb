/*
 * Maps each (TWeather, TIntensity) pair listed in EnvironmentConditions.IntensityDefault to a
 * FogModifier, which holds a density array, an event multiplier and a threshold. FogSetting is the
 * FOG asset. Its constructor fills the table with default FogModifier entries, and keys are
 * compared through WeatherIntensityKey.EqualityComparer.
 */
using Assets.tellador.CommonTools.Utils;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services.ConfigurationService.Impl;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;
using TellaDor.Services.ConfigurationService;
using EPOOutline;

namespace TellaDor.Services.EnvironmentService {
	/// <summary>
	/// Modificadores de niebla para HDRP/URP
	/// </summary>
	[Serializable]
	public class FogModifier {        
		/// <summary>
		/// Range on an array field applies to each element in the inspector, so each density edited
		/// there stays in 0 to 1.
		/// </summary>
		[Title("Modificadores de niebla")]
		[SerializeField, Tooltip("Valores de densidad de niebla"), Range(0f, 1f)]
		private float[] _densityGlobalList = { 0f, 0.002f, 0f, 0f, 0.0003f };
		[SerializeField, Tooltip("Multiplicador de antifog para la niebla evento")]
		private float _multiplierEvent = 1.0f;
		[SerializeField, Tooltip("Minimo valor a partir del cual el antifog no afecta a la niebla")]
		private float _valueToNotAffect = 0.00005f;

		public float[] DensityGlobalList { get => _densityGlobalList; set => _densityGlobalList = value; }
		public float MultiplierEvent { get => _multiplierEvent; set => _multiplierEvent = value; }
		public float ValueToNotAffect { get => _valueToNotAffect; set => _valueToNotAffect = value; }
	}

	/// <summary>
	/// Controla los parametros de niebla para configuraciones definidas 
	/// </summary>
	[Serializable]
	[CreateAssetMenu(fileName = "FogSetting.asset", menuName = "Fog Setting", order = 2000)]
	public class FogSetting : ModifierEnvironment {

		#region Private fields
		/// <summary>
		/// Clase de diccionario serialiable
		/// </summary>
		[Serializable]
		public class SerializeDictionary : SerializeDictionary<WeatherIntensityKey, FogModifier>
		{
            /// <summary>
            /// Passing this comparer makes lookups use WeatherIntensityKey's own equality instead
            /// of the default comparer, so a newly built key finds an existing entry.
            /// </summary>
            public SerializeDictionary() : base(new WeatherIntensityKey.EqualityComparer()) { }
        }

		/// <summary>
		/// Build
		/// </summary>
		public FogSetting() {
            _modifierType = TModifiers.FOG;

            var values = Enum.GetNames(typeof(TWeather));
            // The outer loop casts each index to TWeather, so it visits weather values 0 through
            // Count-1 and needs IntensityDefault to hold an entry for each. The inner loop adds
            // one key per intensity listed for that weather.
            for(int i = 0; i < EnvironmentConditions.IntensityDefault.Count; i++) {                
                var weather = (TWeather)i;
                var intensityList = EnvironmentConditions.IntensityDefault[weather];
                for(int j = 0; j < intensityList.Count; j++) {
                    TIntensity intensity = intensityList[j];
                    var key = new WeatherIntensityKey(weather, intensity);
                    // _setting is declared below, but its initializer runs before this constructor
                    // body, so Setting is already an empty dictionary. The check skips a pair that
                    // is already present, which would otherwise make Add throw.
                    if (!Setting.ContainsKey(key)) {
                        Setting.Add(key, new FogModifier());
                    }
                }
            }
        }

        #endregion

        #region Getters/Setters

        [SerializeField, InfoBox("Preset de niebla según el tipo, posición e intensidad de nubes")]
        private SerializeDictionary _setting = new SerializeDictionary();
        public SerializeDictionary<WeatherIntensityKey, FogModifier> Setting { get => _setting; }

        public override TModifiers ModifierType => _modifierType;

		#endregion
	}

}
