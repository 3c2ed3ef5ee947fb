using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// Modifica las particulas de viento y de nieve de los shaders MicroSplat del terreno (parametros globales).
	/// Los valores por defecto son los que tenian los shaders al crear el modificador.
	/// </summary>
	public class MicrosplatParticulateModifier
	{
		[Serializable]
		public struct MicrosplatParticulateProperties
		{
			public float wind_particulate_rotation;
			public float wind_particulate_strength;
			public float snow_particulate_strength;
		}

		private const string WindParticulateRotation = "_Global_WindParticulateRotation";
		private const string WindParticulateStrength = "_Global_WindParticulateStrength";
		private const string SnowParticulateStrength = "_Global_SnowParticulateStrength";

		public MicrosplatParticulateModifier()
		{
			DefaultWindParticulateRotation = Shader.GetGlobalFloat(WindParticulateRotation);
			DefaultWindParticulateStrength = Shader.GetGlobalFloat(WindParticulateStrength);
			DefaultSnowParticulateStrength = Shader.GetGlobalFloat(SnowParticulateStrength);
		}

		public float DefaultWindParticulateRotation { get; private set; }
		public float DefaultWindParticulateStrength { get; private set; }
		public float DefaultSnowParticulateStrength { get; private set; }

		public void Update(float windParticulateRotation, float windParticulateStrength, float snowParticulateStrength)
		{
			Shader.SetGlobalFloat(WindParticulateRotation, windParticulateRotation);
			Shader.SetGlobalFloat(WindParticulateStrength, windParticulateStrength);
			Shader.SetGlobalFloat(SnowParticulateStrength, snowParticulateStrength);
		}
	}
}
