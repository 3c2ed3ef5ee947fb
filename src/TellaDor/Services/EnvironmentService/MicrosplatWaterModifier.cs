using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// Modifica los parametros globales de agua de los shaders MicroSplat del terreno (charcos, regueros y gotas de lluvia).
	/// Los valores por defecto son los que tenian los shaders al crear el modificador.
	/// </summary>
	public class MicrosplatWaterModifier
	{
		[Serializable]
		public struct MicrosplatWaterProperties
		{
			public Vector2 puddle_params;
			public float stream_max;
			public float rain_intensity;
		}

		private const string PuddleParams = "_Global_PuddleParams";
		private const string StreamMax = "_Global_StreamMax";
		private const string RainIntensity = "_Global_RainIntensity";

		public MicrosplatWaterModifier()
		{
			Vector4 puddleParams = Shader.GetGlobalVector(PuddleParams);
			DefaultPuddleParams = new Vector2(puddleParams.x, puddleParams.y);
			DefaultStreamMax = Shader.GetGlobalFloat(StreamMax);
			DefaultRainIntensity = Shader.GetGlobalFloat(RainIntensity);
		}

		public Vector2 DefaultPuddleParams { get; private set; }
		public float DefaultStreamMax { get; private set; }
		public float DefaultRainIntensity { get; private set; }

		public void Update(Vector2 puddleParams, float streamMax, float rainIntensity)
		{
			Shader.SetGlobalVector(PuddleParams, puddleParams);
			Shader.SetGlobalFloat(StreamMax, streamMax);
			Shader.SetGlobalFloat(RainIntensity, rainIntensity);
		}
	}
}
