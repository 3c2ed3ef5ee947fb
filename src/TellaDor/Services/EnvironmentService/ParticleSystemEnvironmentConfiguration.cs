/*
 * Swaps a particle system's material to suit the current time of day and weather. Each
 * ParticleSystemMaterialConfiguration can constrain daytime, weather, both or neither.
 * OnEnvConfiguration reapplies the material only when either value changes, and GetSMaterial
 * scores each entry, falling back to the material the renderer had at Awake.
 */
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
	[System.Serializable]
	public class ParticleSystemMaterialConfiguration
	{
		[SerializeField]
		private bool setDaytime = false;
		[SerializeField]
		private EnvironmentParams.TDaytime daytime;
		[SerializeField]
		private bool setWeather = false;
		[SerializeField]
		private EnvironmentParams.TWeather weather;
		[SerializeField]
		public Material material;

		/// <summary>
		/// Null when setDaytime is off, so the entry never counts a daytime match; Weather below
		/// works the same way with setWeather.
		/// </summary>
		public EnvironmentParams.TDaytime? Daytime
		{
			get
			{
				EnvironmentParams.TDaytime? _daytime = null;
				if (setDaytime)
				{
					_daytime = daytime;
				}
				return _daytime;
			}
		}

		public EnvironmentParams.TWeather? Weather
		{
			get
			{
				EnvironmentParams.TWeather? _weather = null;
				if (setWeather)
				{
					_weather = weather;
				}
				return _weather;
			}
		}
	}

	[System.Serializable]
	[RequireComponent(typeof(ParticleSystem))]
	public class ParticleSystemEnvironmentConfiguration : MonoBehaviour
	{
		/// <summary>
		/// currentWeather starts null, so the first OnEnvConfiguration call always counts as a
		/// change and applies a material.
		/// </summary>
		private EnvironmentParams.TDaytime currentDaytime = EnvironmentParams.TDaytime.NIGHT;
		private EnvironmentParams.TWeather? currentWeather = null;
		[SerializeField]
		public ParticleSystemMaterialConfiguration[] particleSystemMaterialConfigurations;
		[SerializeField]
		public Material defaultMaterial;
		//PRIVATE

		private ParticleSystem particles;

		/// <summary>
		/// Overwrites any serialized defaultMaterial with the renderer's current shared material.
		/// </summary>
		public void Awake()
		{
			particles = gameObject.GetComponent<ParticleSystem>();
			defaultMaterial = particles.GetComponent<Renderer>().sharedMaterial;
		}

		public void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
		{
			if (!currentDaytime.Equals(environmentConfiguration.CurrentDaytime) || !currentWeather.Equals(environmentConfiguration.CurrentWeather))
			{
				currentDaytime = environmentConfiguration.CurrentDaytime;
				currentWeather = environmentConfiguration.CurrentWeather;
				ApplyEnvironmentConfiguration(environmentConfiguration.CurrentDaytime, environmentConfiguration.CurrentWeather);
			}
		}

		private void ApplyEnvironmentConfiguration(EnvironmentParams.TDaytime daytime, EnvironmentParams.TWeather weather)
		{
			if (particles == null) return;

			Material sMaterial = GetSMaterial(daytime, weather);
			if (sMaterial != null)
			{
				particles.GetComponent<Renderer>().sharedMaterial = sMaterial;
			}
		}

		private Material GetSMaterial(EnvironmentParams.TDaytime daytime, EnvironmentParams.TWeather weather)
		{
			Material sMaterial = defaultMaterial;
			if (particles == null) return sMaterial;

			// A daytime match scores 100 and a weather match scores 10, so daytime outranks
			// weather. An entry matching only weather (10) loses to one matching only daytime
			// (100), and one matching both (110) beats either. Only a strictly higher score
			// replaces the pick, so ties keep the earlier entry and no matches at all keep the
			// default.
			int maxCoincidences = 0;
			// Find the asset configuration option that most closely matches the desired environment.
			for (int i = 0; i < particleSystemMaterialConfigurations.Length; ++i)
			{
				ParticleSystemMaterialConfiguration c = particleSystemMaterialConfigurations[i];
				int coincidences = 0;
				if (daytime.Equals(c.Daytime))
				{
					coincidences = 100;
				}
				if (weather.Equals(c.Weather))
				{
					coincidences += 10;
				}
				if (coincidences > maxCoincidences)
				{
					sMaterial = c.material;
					maxCoincidences = coincidences;
				}
			}
			return sMaterial;
		}
	}
}
