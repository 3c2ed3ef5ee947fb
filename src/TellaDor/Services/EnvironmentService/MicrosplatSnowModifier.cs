using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// Modifica la altura minima y maxima de la nieve de los shaders MicroSplat del terreno (parametro global).
	/// El valor por defecto es el que tenian los shaders al crear el modificador.
	/// </summary>
	public class MicrosplatSnowModifier
	{
		[Serializable]
		public struct MicrosplatSnowProperties
		{
			public Vector2 snow_minmax_height;
		}

		private const string SnowMinMaxHeight = "_Global_SnowMinMaxHeight";

		public MicrosplatSnowModifier()
		{
			Vector4 minMaxHeight = Shader.GetGlobalVector(SnowMinMaxHeight);
			DefaultMinMaxHeight = new Vector2(minMaxHeight.x, minMaxHeight.y);
		}

		public Vector2 DefaultMinMaxHeight { get; private set; }

		public void Update(Vector2 minMaxHeight)
		{
			Shader.SetGlobalVector(SnowMinMaxHeight, minMaxHeight);
		}
	}
}
