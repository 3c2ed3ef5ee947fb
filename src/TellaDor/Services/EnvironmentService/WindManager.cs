/*
 * Sets the wind strength of the active Enviro weather preset and the wind zone's rotation from a
 * WindModifier chosen by wind intensity and direction. The preset's own strength is cached and
 * written back on Revert and before each zone weather change. After a change, the last stored
 * override is reapplied to the new preset. UpIntensity and DownIntensity step the wind intensity
 * within the enum's range without applying it.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services.EnvironmentService
{
	public class WindManager : ModifiersManager
	{
		private EnviroWeatherPreset _currentWeatherType;
		private float _currentWindValue;
		private WindModifier _modifierEnvironmentDefault;

		public WindManager()
		{
			_modifierManagerType = EnvironmentParams.TModifiers.WIND;
		}

		/// <summary>
		/// Subscribes, then runs the handler once so the preset that is already active is cached
		/// before any Apply.
		/// </summary>
		public override void Initialize(EnvironmentConfigurationParams environmentConfigurationOverride)
		{
			EnviroSkyMgr.instance.OnZoneWeatherChanged += OnZoneWeatherChanged;
			OnZoneWeatherChanged(EnviroSkyMgr.instance.Weather.currentActiveWeatherPreset,
				EnviroSkyMgr.instance.Weather.currentActiveZone);
		}
		
		/// <summary>
		/// First writes the cached strength back into the previous preset. A null preset returns
		/// early and keeps the old reference. Otherwise it caches the new strength and reapplies
		/// only if an earlier Apply stored an override.
		/// </summary>
		private void OnZoneWeatherChanged(EnviroWeatherPreset weatherType, EnviroZone zone)
		{
			ResetValues();

			if (weatherType == null)
			{
				return;
			}
			
			_currentWeatherType = weatherType;
			_currentWindValue = _currentWeatherType.WindStrenght;
			
			if (ObjectUtil.IsNotNull(_environmentConfigurationOverride))
			{
				Apply(_environmentConfigurationOverride);
			}
		}

		private void ResetValues()
		{
			if (_currentWeatherType != null)
			{
				_currentWeatherType.WindStrenght = _currentWindValue;
			}
		}
		
		public override void SetPresetDefault(IModifierEnvironment modifier)
		{
			_modifierEnvironmentDefault = modifier as WindModifier;
		}

		/// <summary>
		/// The override is stored even when no preset is cached yet, so the weather-change handler
		/// can apply it later.
		/// </summary>
		public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
		{
			_environmentConfigurationOverride = environmentConfigurationOverride;
			
			if (ObjectUtil.IsNull(_currentWeatherType))
			{
				return;
			}
			
			// Wind uses its own intensity field, CurrentIntensityWind, as the index into
			// SetsModifier.
			WindModifier.Sets sets = _modifierEnvironmentDefault.SetsModifier[(int) environmentConfigurationOverride.CurrentIntensityWind];
			
			_currentWeatherType.WindStrenght = ChooseIntensity(sets);
			Vector3 rotation =
				ChooseRotationWind(sets, (int) environmentConfigurationOverride.CurrentDirectionWind);
			EnviroSkyMgr.instance.Components.windZone.transform.rotation =
				Quaternion.Euler(rotation.x, rotation.y, rotation.z);
		}

		#region INCLUDE_MODIFIER
		private float ChooseIntensity(WindModifier.Sets set)
		{
			return set.IntensityWind;
		}
		
		private Vector3 ChooseRotationWind(WindModifier.Sets set, int currentDirectionWind)
		{
			return set.DirectionWind[currentDirectionWind];
		}
		#endregion

		public override void Revert()
		{
			ResetValues();
		}

		/// <summary>
		/// Steps up by one. The upper bound is the number of enum values, which assumes the values
		/// run from 0 upward. With three values (0, 1, 2), starting at 1 gives 2 and true. Starting
		/// at 2 gives 3, which equals the count, so intensity goes back to 2 and false is returned.
		/// Nothing is applied here.
		/// </summary>
		public override bool UpIntensity(EnvironmentConfigurationParams environmentConfigurationOverride, 
			out EnvironmentParams.TIntensity intensity)
		{
			int maxIntensity = System.Enum.GetValues(typeof(EnvironmentParams.TIntensity)).Length;
		
			intensity = environmentConfigurationOverride.CurrentIntensityWind;
			intensity = intensity + 1;
			
			if ((int)intensity == maxIntensity)
			{
				intensity = environmentConfigurationOverride.CurrentIntensityWind;
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// At 0 it returns false with intensity left at 0. Otherwise it returns one step lower and
		/// true, without applying it.
		/// </summary>
		public override bool DownIntensity(EnvironmentConfigurationParams environmentConfigurationOverride, 
			out EnvironmentParams.TIntensity intensity)
		{
			intensity = environmentConfigurationOverride.CurrentIntensityWind;

			if ((int) intensity == 0)
			{
				return false;
			}
			
			intensity = intensity - 1;
			return true;
		}
	}
}
