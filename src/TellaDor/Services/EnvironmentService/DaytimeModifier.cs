/*
 * Holds, as a Unity asset, one Sets entry per TDaytime value, each pairing an hour with an
 * artificial-light level in 0 to 1, along with the selected TDaytime. The constructor seeds the
 * table and tags the asset as the DAYTIME modifier.
 */
using Assets.tellador.CommonTools.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using EaseType = DG.Tweening.Ease;

namespace TellaDor.Services.EnvironmentService {
	[Serializable]
	[CreateAssetMenu(fileName = "DaytimeModifier.asset", menuName = "Daytime Modifier", order = 2000)]
	public class DaytimeModifier : ModifierEnvironment {

		#region Private fields

		[Title("Modificadores del momento del dia")]
		[SerializeField]
		TDaytime _daytime;
		[SerializeField, InfoBox("Configuración de horario para $_daytime")]
		private SerializeDictionaryDaytime _dictionary = new SerializeDictionaryDaytime();


		/// <summary>
		/// _dictionary is newly created by its initializer, so Any() is false here and one default
		/// Sets is added per enum member. Keys are the loop index cast to TDaytime, so they match
		/// the members only when those are numbered 0 to n-1. Unity deserializes saved values after
		/// construction and replaces these.
		/// </summary>
		DaytimeModifier() {
			_modifierType = TModifiers.DAYTIME;
			if (!_dictionary.Any()) {
				var values = (TDaytime[])Enum.GetValues(typeof(TDaytime));
				for (int i = 0; i < values.Length; i++) {
					_dictionary.Add((TDaytime)i, new Sets());
				}
			}
		}

		#endregion


		#region Getters/Setters

		public TDaytime Daytime { get => _daytime; set => _daytime = value; }

		public override TModifiers ModifierType => _modifierType;

		public SerializeDictionary<TDaytime, Sets> Dictionary => _dictionary;

		#endregion

		#region Serialize Classes

		[Serializable]
		public class SerializeDictionaryDaytime : SerializeDictionary<TDaytime, Sets> { }

		[Serializable]
		public class Sets {
			[Tooltip("Momento del dia del preset de environment")]
			[SerializeField]
			private float _daytimeHour;
			[SerializeField, Tooltip("Activa la propiedad de los shaders de autoiluminado"), Range(0, 1)]
			private float _artificialLight;

			public float DaytimeHour { get => _daytimeHour; set => _daytimeHour = value; }
			public float ArtificialLight { get => _artificialLight; set => _artificialLight = value; }
		}
		#endregion
	}
}
