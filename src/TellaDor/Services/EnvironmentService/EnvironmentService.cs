using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services.EnvironmentService.PostProcessing;
using TellaDor.Services.EnvironmentService.Shadow;
using UnityEngine;
using Zenject;
using IConfiguration = TellaDor.Configuration.IConfiguration;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Scene service of the environment: daytime, weather and its intensity, wind and the modifiers (fog, aquaplaning,
    /// oil, degraded asphalt, icy adherence) of the scene.
    /// At InitializeInScene it reads the exercise's DAYTIME, WEATHER_TYPE, WEATHER_INTENSITY, WIND_INTENSITY and
    /// WIND_DIRECTION (the context's exercise parameters, else the exercise configuration's) and sets them.
    /// Every value goes through its setting method, which hands it on to the modifiers managers of the presets that the
    /// scenery's EnvironmentSetting holds and to the bridge managers (post-processing, shadows), keeps it in the context's
    /// modified exercise parameters (the state of the environment next time the scene is loaded) and fires its event;
    /// OnEnvConfiguration follows each change. A change that the conditions don't allow fires OnValidateFail.
    /// </summary>
    public class EnvironmentService : MonoService, IEnvironmentService
    {
        private const string DaytimeParameter = "DAYTIME";
        private const string WeatherTypeParameter = "WEATHER_TYPE";
        private const string WeatherIntensityParameter = "WEATHER_INTENSITY";
        private const string WindIntensityParameter = "WIND_INTENSITY";
        private const string WindDirectionParameter = "WIND_DIRECTION";

        /// <summary>
        /// Manager of each kind of modifier that has one.
        /// </summary>
        private static readonly Dictionary<EnvironmentParams.TModifiers, Type> ManagerTypes =
            new Dictionary<EnvironmentParams.TModifiers, Type>()
            {
                { EnvironmentParams.TModifiers.SUNNY, typeof(SunnyManager) },
                { EnvironmentParams.TModifiers.RAINY, typeof(RainyManager) },
                { EnvironmentParams.TModifiers.ICY, typeof(IcyManager) },
                { EnvironmentParams.TModifiers.HAIL, typeof(HailManager) },
                { EnvironmentParams.TModifiers.SNOW, typeof(SnowManager) },
                { EnvironmentParams.TModifiers.FOG, typeof(FogManager) },
                { EnvironmentParams.TModifiers.OIL, typeof(OilManager) },
                { EnvironmentParams.TModifiers.ICY_ADHERENCE, typeof(IcyAdherenceManager) },
                { EnvironmentParams.TModifiers.WIND, typeof(WindManager) }
            };

        /// <summary>
        /// Kind of modifier of each weather.
        /// </summary>
        private static readonly Dictionary<EnvironmentParams.TWeather, EnvironmentParams.TModifiers> WeatherModifiers =
            new Dictionary<EnvironmentParams.TWeather, EnvironmentParams.TModifiers>()
            {
                { EnvironmentParams.TWeather.SUNNY, EnvironmentParams.TModifiers.SUNNY },
                { EnvironmentParams.TWeather.CLOUDY, EnvironmentParams.TModifiers.CLOUDY },
                { EnvironmentParams.TWeather.RAINY, EnvironmentParams.TModifiers.RAINY },
                { EnvironmentParams.TWeather.ICY, EnvironmentParams.TModifiers.ICY },
                { EnvironmentParams.TWeather.HAIL, EnvironmentParams.TModifiers.HAIL },
                { EnvironmentParams.TWeather.SNOW, EnvironmentParams.TModifiers.SNOW }
            };

        /// <summary>
        /// Kind of modifier of each modifier event.
        /// </summary>
        private static readonly Dictionary<EnvironmentParams.TModifier, EnvironmentParams.TModifiers> EventModifiers =
            new Dictionary<EnvironmentParams.TModifier, EnvironmentParams.TModifiers>()
            {
                { EnvironmentParams.TModifier.FOG, EnvironmentParams.TModifiers.FOG },
                { EnvironmentParams.TModifier.AQUAPLANING, EnvironmentParams.TModifiers.AQUAPLANING },
                { EnvironmentParams.TModifier.OIL, EnvironmentParams.TModifiers.OIL },
                { EnvironmentParams.TModifier.DEGRADEDASPHALT, EnvironmentParams.TModifiers.DEGRADED_ASPHALT },
                { EnvironmentParams.TModifier.ICYADHERENCE, EnvironmentParams.TModifiers.ICY_ADHERENCE }
            };

        [Inject] private IConfiguration _configuration;
        [Inject] private IContextService _contextService;
        [Inject] private DiContainer _container;
        [Inject] private IEnvironmentComponents _environmentComponents;
        /// <summary>
        /// This is optional: without the replay service, or without its graphic vehicles, no
        /// graphic vehicle is handed to the environment components.
        /// </summary>
        [InjectOptional] private ISceneReplayService _replayService;

        private readonly string logTag = typeof(EnvironmentService).Name;

        private readonly EnvironmentConfiguration _environmentConfiguration = new EnvironmentConfiguration();
        private readonly Dictionary<EnvironmentParams.TModifiers, IModifiersManager> _modifiersManagers =
            new Dictionary<EnvironmentParams.TModifiers, IModifiersManager>();
        private readonly List<IEnvironmentBridgeManager> _bridgeManagers = new List<IEnvironmentBridgeManager>();
        private EnvironmentSetting _environmentSetting;
        private ModifierChange _onModifierDisabled;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public event ModifierChange OnModifierEnabled;

        /// <summary>
        /// A new listener hears at once each preset of the scenery that is not applied: what shows with a preset (the
        /// scene's objects, which listen once they start) follows the environment as it was applied before.
        /// </summary>
        public event ModifierChange OnModifierDisabled
        {
            add
            {
                _onModifierDisabled += value;
                // Only the new listener (value) hears this replay, not the listeners already
                // added. Kinds the scenery has no preset for are skipped.
                foreach (EnvironmentParams.TModifiers modifierType in Enum.GetValues(typeof(EnvironmentParams.TModifiers)))
                {
                    IModifierEnvironment preset;
                    if (TryGetPreset(modifierType, out preset) && !_environmentConfiguration.ModifiersApplied.Contains(preset))
                    {
                        value(preset);
                    }
                }
            }
            remove
            {
                _onModifierDisabled -= value;
            }
        }

        public event ModifierValidate OnValidateFail;

        public event EnvironmentConfig OnEnvConfiguration;
        public event Daytime OnDaytime;
        public event Weather OnWeather;
        public event EnvModifier OnEnvModifier;
        public event Intensity OnIntensity;
        public event WindConfig OnWindConfiguration;

        public IEnvironmentConfiguration EnvironmentConfig
        {
            get { return _environmentConfiguration; }
        }

        public EnvironmentConditions Conditions { get; } = new EnvironmentConditions();

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // Without a setting, TryGetPreset is always false: no managers are created and no
            // preset is applied, but the values, bridge managers and events still work.
            _environmentSetting = _configuration.GetSetting<EnvironmentSetting>();
            if (ObjectUtil.IsNull(_environmentSetting))
            {
                Debug.LogWarning(logTag + " No EnvironmentSetting in the scenery: the environment has no presets to apply");
            }

            _environmentComponents.Initialize(transform);
            if (ObjectUtil.IsNotNull(_replayService) && ObjectUtil.IsNotNull(_replayService.GraphicVehicles))
            {
                _environmentComponents.SetGraphicVehicle(_replayService.GraphicVehicles[0]);
            }
            // The managers must exist before the Set*Value calls below, which apply the presets
            // through them.
            CreateModifiersManagers();
            CreateBridgeManagers();

            EnvironmentParams.TDaytime daytime = ReadParameter(exerciseConfiguration, DaytimeParameter, EnvironmentParams.TDaytime.DAY);
            EnvironmentParams.TWeather weather = ReadParameter(exerciseConfiguration, WeatherTypeParameter, EnvironmentParams.TWeather.SUNNY);
            // NextWeather, FitIntensity and the intensity steps all index IntensityDefault, so
            // only its weathers are allowed.
            if (!EnvironmentConditions.IntensityDefault.ContainsKey(weather))
            {
                Debug.LogWarning(logTag + " Weather [" + weather + "] is not one of the environment conditions, " + EnvironmentParams.TWeather.SUNNY + " is set");
                weather = EnvironmentParams.TWeather.SUNNY;
            }
            // An intensity the weather cannot take becomes the weather's first intensity.
            EnvironmentParams.TIntensity intensity = FitIntensity(weather,
                ReadParameter(exerciseConfiguration, WeatherIntensityParameter, EnvironmentParams.TIntensity.NONE));
            EnvironmentParams.TIntensity windIntensity = ReadParameter(exerciseConfiguration, WindIntensityParameter, EnvironmentParams.TIntensity.NONE);
            EnvironmentParams.TDirection windDirection = ReadParameter(exerciseConfiguration, WindDirectionParameter, EnvironmentParams.TDirection.NORTH);

            // The Set*Value methods skip CheckReady, so the initial values are applied before
            // IsServiceReady is set.
            SetDaytimeValue(daytime);
            SetWeatherValue(weather, intensity);
            SetWindValue(windIntensity, windDirection);

            Debug.Log(logTag + " Environment " + daytime + " " + weather + " " + intensity + ", wind " + windIntensity + " " + windDirection
                + " (" + _modifiersManagers.Count + " modifiers managers)");

            // The public setters are ignored until this point.
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }

            // Listeners get the whole initial state once, after OnServiceReady.
            SendEnvConfiguration();
        }

        public void FinalizeInScene()
        {
            // Managers are reverted directly, not through RevertPreset: the applied list is not
            // changed while it is iterated, and OnModifierDisabled does not fire at teardown.
            foreach (IModifierEnvironment modifier in _environmentConfiguration.ModifiersApplied)
            {
                IModifiersManager manager;
                if (_modifiersManagers.TryGetValue(modifier.ModifierType, out manager))
                {
                    manager.Revert();
                }
            }
            _environmentConfiguration.ModifiersApplied.Clear();
            _environmentConfiguration.CurrentModifierEventsState.Clear();
            _environmentConfiguration.CurrentModifierEvents.Clear();

            foreach (IModifiersManager manager in _modifiersManagers.Values)
            {
                manager.Dispose();
            }
            _modifiersManagers.Clear();

            foreach (IEnvironmentBridgeManager bridgeManager in _bridgeManagers)
            {
                // The handler is unsubscribed before disposal, so a disposed bridge manager cannot
                // trigger OnBridgeReady.
                bridgeManager.OnBridgeReady -= OnBridgeReady;
                bridgeManager.Dispose();
            }
            _bridgeManagers.Clear();

            // From here on, the setters are ignored until the next InitializeInScene.
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        public void NextDaytime()
        {
            EnvironmentParams.TDaytime[] daytimes = (EnvironmentParams.TDaytime[])Enum.GetValues(typeof(EnvironmentParams.TDaytime));
            // This wraps around: the last daytime goes to the first. A current daytime not in the
            // enum gives IndexOf -1, which leads to index 0.
            int next = (Array.IndexOf(daytimes, _environmentConfiguration.CurrentDaytime) + 1) % daytimes.Length;
            SetModifier(daytimes[next]);
        }

        public void NextWeather()
        {
            List<EnvironmentParams.TWeather> weathers = EnvironmentConditions.IntensityDefault.Keys.ToList();
            // The cycle follows the key order of IntensityDefault and wraps around in the same
            // way.
            int next = (weathers.IndexOf(_environmentConfiguration.CurrentWeather) + 1) % weathers.Count;
            SetModifier(weathers[next]);
        }

        public void SetModifier(EnvironmentParams.TDaytime daytime)
        {
            // Setting the same daytime again fires no event.
            if (!CheckReady() || daytime == _environmentConfiguration.CurrentDaytime)
            {
                return;
            }

            SetDaytimeValue(daytime);
            SendEnvConfiguration();
        }

        public void SetModifier(EnvironmentParams.TWeather weather)
        {
            if (!CheckReady() || weather == _environmentConfiguration.CurrentWeather)
            {
                return;
            }

            if (!EnvironmentConditions.IntensityDefault.ContainsKey(weather))
            {
                ValidateFail("Weather [" + weather + "] is not one of the environment conditions");
                return;
            }

            // The current intensity is kept if the new weather allows it; otherwise the weather's
            // first intensity is used.
            SetWeatherValue(weather, FitIntensity(weather, _environmentConfiguration.CurrentIntensity));
            SendEnvConfiguration();
        }

        public void SetModifier(EnvironmentParams.TModifier modifierEnvironment)
        {
            // With no explicit state, this toggles; a modifier never set counts as disabled.
            SetModifier(modifierEnvironment, !IsModifierEnabled(modifierEnvironment));
        }

        public void SetModifier(EnvironmentParams.TModifier modifierEnvironment, bool toBeEnabled)
        {
            if (!CheckReady() || IsModifierEnabled(modifierEnvironment) == toBeEnabled)
            {
                return;
            }

            IModifierEnvironment preset;
            // Only enabling needs a preset, so a modifier can always be turned off.
            if (toBeEnabled && !TryGetPreset(EventModifiers[modifierEnvironment], out preset))
            {
                ValidateFail("Modifier [" + modifierEnvironment + "] has no preset in the scenery's EnvironmentSetting");
                return;
            }

            SetModifierValue(modifierEnvironment, toBeEnabled);
            SendEnvConfiguration();
        }

        public void UpIntensity()
        {
            StepIntensity(1);
        }

        public void DownIntensity()
        {
            StepIntensity(-1);
        }

        public void SetIntensity(EnvironmentParams.TIntensity intensity)
        {
            if (!CheckReady() || intensity == _environmentConfiguration.CurrentIntensity)
            {
                return;
            }

            // The intensity must be one of the current weather's intensities.
            if (!EnvironmentConditions.IntensityDefault[_environmentConfiguration.CurrentWeather].Contains(intensity))
            {
                ValidateFail("Intensity [" + intensity + "] is not one of weather [" + _environmentConfiguration.CurrentWeather + "]");
                return;
            }

            SetIntensityValue(intensity);
            SendEnvConfiguration();
        }

        /// <summary>
        /// Low visibility while the fog modifier is enabled.
        /// </summary>
        public bool IsLowVisibility()
        {
            return IsModifierEnabled(EnvironmentParams.TModifier.FOG);
        }

        public void SetActiveBridgeManager(bool isOn)
        {
            foreach (IEnvironmentBridgeManager bridgeManager in _bridgeManagers)
            {
                bridgeManager.SetActive(isOn);
            }
        }

        public void SetWindIntensity(EnvironmentParams.TIntensity intensity)
        {
            if (!CheckReady() || intensity == _environmentConfiguration.CurrentIntensityWind)
            {
                return;
            }

            SetWindValue(intensity, _environmentConfiguration.CurrentDirectionWind);
            SendEnvConfiguration();
        }

        public void SetWindDirection(EnvironmentParams.TDirection direction)
        {
            if (!CheckReady() || direction == _environmentConfiguration.CurrentDirectionWind)
            {
                return;
            }

            SetWindValue(_environmentConfiguration.CurrentIntensityWind, direction);
            SendEnvConfiguration();
        }

        public void DownWindIntensity()
        {
            StepWindIntensity(-1);
        }

        public void UpWindIntensity()
        {
            StepWindIntensity(1);
        }

        #region Setting values

        private void SetDaytimeValue(EnvironmentParams.TDaytime daytime)
        {
            _environmentConfiguration.CurrentDaytime = daytime;
            // Values are stored as enum names, the form that ReadParameter parses back.
            _contextService.ModifiedExerciseParameteres[DaytimeParameter] = daytime.ToString();

            // Enviro's sky shows the hour of the daytime's preset.
            IModifierEnvironment preset;
            // The sky's hour is set only when the scenery has a daytime preset and an Enviro sky
            // manager exists; the preset is cast to DaytimeModifier.
            if (TryGetPreset(EnvironmentParams.TModifiers.DAYTIME, out preset) && ObjectUtil.IsNotNull(EnviroSkyMgr.instance))
            {
                EnviroSkyMgr.instance.SetTimeOfDay(((DaytimeModifier)preset).Dictionary[daytime].DaytimeHour);
            }

            foreach (IEnvironmentBridgeManager bridgeManager in _bridgeManagers)
            {
                bridgeManager.Apply(daytime);
            }

            if (ObjectUtil.IsNotNull(OnDaytime))
            {
                OnDaytime(daytime);
            }
        }

        private void SetWeatherValue(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
            // This is compared before the configuration changes, so OnIntensity fires only on a
            // real change.
            bool intensityChanged = intensity != _environmentConfiguration.CurrentIntensity;

            // The old weather's preset is reverted before the new one is applied. For the same
            // weather, OnModifierDisabled and then OnModifierEnabled fire for its preset.
            RevertPreset(WeatherModifiers[_environmentConfiguration.CurrentWeather]);
            _environmentConfiguration.CurrentWeather = weather;
            _environmentConfiguration.CurrentIntensity = intensity;
            _contextService.ModifiedExerciseParameteres[WeatherTypeParameter] = weather.ToString();
            _contextService.ModifiedExerciseParameteres[WeatherIntensityParameter] = intensity.ToString();
            ApplyPreset(WeatherModifiers[weather]);
            // This runs after both the weather and the intensity are stored, because the managers
            // read them from the configuration.
            ApplyWeatherAndIntensity();

            if (ObjectUtil.IsNotNull(OnWeather))
            {
                OnWeather(weather);
            }

            if (intensityChanged && ObjectUtil.IsNotNull(OnIntensity))
            {
                OnIntensity(intensity);
            }
        }

        private void SetIntensityValue(EnvironmentParams.TIntensity intensity)
        {
            _environmentConfiguration.CurrentIntensity = intensity;
            _contextService.ModifiedExerciseParameteres[WeatherIntensityParameter] = intensity.ToString();
            ApplyWeatherAndIntensity();

            if (ObjectUtil.IsNotNull(OnIntensity))
            {
                OnIntensity(intensity);
            }
        }

        private void SetWindValue(EnvironmentParams.TIntensity intensity, EnvironmentParams.TDirection direction)
        {
            _environmentConfiguration.CurrentIntensityWind = intensity;
            _environmentConfiguration.CurrentDirectionWind = direction;
            _contextService.ModifiedExerciseParameteres[WindIntensityParameter] = intensity.ToString();
            _contextService.ModifiedExerciseParameteres[WindDirectionParameter] = direction.ToString();
            // Each wind change applies the wind preset. It joins the applied list once, and its
            // manager reapplies with the new intensity and direction.
            ApplyPreset(EnvironmentParams.TModifiers.WIND);

            if (ObjectUtil.IsNotNull(OnWindConfiguration))
            {
                OnWindConfiguration(intensity, direction);
            }
        }

        private void SetModifierValue(EnvironmentParams.TModifier modifier, bool isEnabled)
        {
            // The state map also keeps disabled entries (false). CurrentModifierEvents holds only
            // the enabled ones.
            _environmentConfiguration.CurrentModifierEventsState[modifier] = isEnabled;
            if (isEnabled)
            {
                _environmentConfiguration.CurrentModifierEvents.Add(modifier);
                ApplyPreset(EventModifiers[modifier]);
            }
            else
            {
                _environmentConfiguration.CurrentModifierEvents.Remove(modifier);
                RevertPreset(EventModifiers[modifier]);
            }

            if (ObjectUtil.IsNotNull(OnEnvModifier))
            {
                OnEnvModifier(modifier, isEnabled);
            }
        }

        private void SendEnvConfiguration()
        {
            if (ObjectUtil.IsNotNull(OnEnvConfiguration))
            {
                OnEnvConfiguration(_environmentConfiguration);
            }
        }

        #endregion

        #region Managers

        private void CreateModifiersManagers()
        {
            foreach (KeyValuePair<EnvironmentParams.TModifiers, Type> managerType in ManagerTypes)
            {
                IModifierEnvironment preset;
                if (!TryGetPreset(managerType.Key, out preset))
                {
                    continue;
                }

                // The container instantiates the manager so it gets its injections. Its default
                // preset is set before Initialize.
                IModifiersManager manager = (IModifiersManager)_container.Instantiate(managerType.Value);
                manager.SetPresetDefault(preset);
                manager.Initialize(_environmentConfiguration);
                _modifiersManagers.Add(managerType.Key, manager);
            }
        }

        private void CreateBridgeManagers()
        {
            _bridgeManagers.Add(_container.Instantiate<PostProcessingManager>());
            _bridgeManagers.Add(_container.Instantiate<ShadowManager>());

            foreach (IEnvironmentBridgeManager bridgeManager in _bridgeManagers)
            {
                bridgeManager.Initialize(transform);
                bridgeManager.OnBridgeReady += OnBridgeReady;
            }
        }

        /// <summary>
        /// A bridge manager that gets its settings again (the scenery got ready later) takes the current daytime again.
        /// </summary>
        private void OnBridgeReady()
        {
            foreach (IEnvironmentBridgeManager bridgeManager in _bridgeManagers)
            {
                // The event carries no sender, so every bridge manager takes the current daytime
                // again.
                bridgeManager.Apply(_environmentConfiguration.CurrentDaytime);
            }
        }

        /// <summary>
        /// Applies the preset of a kind of modifier, if the scenery has one: it joins the modifiers applied (firing
        /// OnModifierEnabled) and its manager applies the current configuration.
        /// </summary>
        private void ApplyPreset(EnvironmentParams.TModifiers modifierType)
        {
            IModifierEnvironment preset;
            if (!TryGetPreset(modifierType, out preset))
            {
                return;
            }

            // Applying again neither duplicates the preset nor fires OnModifierEnabled again, but
            // its manager still applies the configuration.
            bool isNew = !_environmentConfiguration.ModifiersApplied.Contains(preset);
            if (isNew)
            {
                _environmentConfiguration.ModifiersApplied.Add(preset);
            }

            IModifiersManager manager;
            if (_modifiersManagers.TryGetValue(modifierType, out manager))
            {
                manager.Apply(_environmentConfiguration);
            }

            if (isNew && ObjectUtil.IsNotNull(OnModifierEnabled))
            {
                OnModifierEnabled(preset);
            }
        }

        /// <summary>
        /// Reverts the preset of a kind of modifier, if it is applied: it leaves the modifiers applied (firing
        /// OnModifierDisabled) and its manager restores the scene.
        /// </summary>
        private void RevertPreset(EnvironmentParams.TModifiers modifierType)
        {
            IModifierEnvironment preset;
            // Remove returns false for a preset that is not applied, so reverting it does nothing
            // and fires nothing.
            if (!TryGetPreset(modifierType, out preset) || !_environmentConfiguration.ModifiersApplied.Remove(preset))
            {
                return;
            }

            IModifiersManager manager;
            if (_modifiersManagers.TryGetValue(modifierType, out manager))
            {
                manager.Revert();
            }

            if (ObjectUtil.IsNotNull(_onModifierDisabled))
            {
                _onModifierDisabled(preset);
            }
        }

        /// <summary>
        /// The modifiers applied depend on the weather and its intensity: their managers apply them again, and the bridge
        /// managers take the new weather.
        /// </summary>
        private void ApplyWeatherAndIntensity()
        {
            // Only the applied modifiers that have a manager are reapplied.
            foreach (IModifierEnvironment modifier in _environmentConfiguration.ModifiersApplied)
            {
                IModifiersManager manager;
                if (_modifiersManagers.TryGetValue(modifier.ModifierType, out manager))
                {
                    manager.Apply(_environmentConfiguration);
                }
            }

            foreach (IEnvironmentBridgeManager bridgeManager in _bridgeManagers)
            {
                bridgeManager.Apply(_environmentConfiguration.CurrentWeather, _environmentConfiguration.CurrentIntensity);
            }
        }

        #endregion

        #region Helpers

        private bool TryGetPreset(EnvironmentParams.TModifiers modifierType, out IModifierEnvironment preset)
        {
            preset = null;
            return ObjectUtil.IsNotNull(_environmentSetting) && _environmentSetting.GetModifier(modifierType, out preset);
        }

        private bool IsModifierEnabled(EnvironmentParams.TModifier modifier)
        {
            bool isEnabled;
            // A modifier with no entry counts as disabled.
            return _environmentConfiguration.CurrentModifierEventsState.TryGetValue(modifier, out isEnabled) && isEnabled;
        }

        private void StepIntensity(int step)
        {
            if (!CheckReady())
            {
                return;
            }

            List<EnvironmentParams.TIntensity> intensities = EnvironmentConditions.IntensityDefault[_environmentConfiguration.CurrentWeather];
            // With three intensities and the current one at index 2, Up gives 3 and fails, and
            // Down gives 1. A current intensity not in the list gives -1, so Up leads to the first
            // intensity and Down fails.
            int next = intensities.IndexOf(_environmentConfiguration.CurrentIntensity) + step;
            if (next < 0 || next >= intensities.Count)
            {
                ValidateFail("No intensity beyond [" + _environmentConfiguration.CurrentIntensity + "] for weather [" + _environmentConfiguration.CurrentWeather + "]");
                return;
            }

            SetIntensityValue(intensities[next]);
            SendEnvConfiguration();
        }

        private void StepWindIntensity(int step)
        {
            if (!CheckReady())
            {
                return;
            }

            // This steps through the enum's numeric values and accepts only a defined one. From 2,
            // Up gives 3, which is valid only if 3 is a defined intensity.
            int next = (int)_environmentConfiguration.CurrentIntensityWind + step;
            if (!Enum.IsDefined(typeof(EnvironmentParams.TIntensity), next))
            {
                ValidateFail("No wind intensity beyond [" + _environmentConfiguration.CurrentIntensityWind + "]");
                return;
            }

            SetWindValue((EnvironmentParams.TIntensity)next, _environmentConfiguration.CurrentDirectionWind);
            SendEnvConfiguration();
        }

        /// <summary>
        /// The intensity if the weather can take it, else the first intensity of the weather.
        /// </summary>
        private static EnvironmentParams.TIntensity FitIntensity(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
            List<EnvironmentParams.TIntensity> intensities = EnvironmentConditions.IntensityDefault[weather];
            // Every weather's list must hold at least one intensity for the fallback to exist.
            return intensities.Contains(intensity) ? intensity : intensities[0];
        }

        /// <summary>
        /// Value of an exercise parameter: the context's, else the exercise configuration's; the default value if it has
        /// none or an unknown one.
        /// </summary>
        private T ReadParameter<T>(IExerciseConfiguration exerciseConfiguration, string key, T defaultValue) where T : struct
        {
            string value;
            // The context's value wins even when it is empty: the configuration is then not
            // consulted, and the default is returned.
            if (!_contextService.OriginalExerciseParameteres.TryGetValue(key, out value) && ObjectUtil.IsNotNull(exerciseConfiguration))
            {
                Param param = exerciseConfiguration.Parameters.FirstOrDefault(item => item.key == key);
                value = ObjectUtil.IsNotNull(param) ? param.value : null;
            }

            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            T result;
            // Parsing ignores case and also accepts numbers. IsDefined rejects a number with no
            // named value, such as "99", unless 99 is defined.
            if (Enum.TryParse(value, true, out result) && Enum.IsDefined(typeof(T), result))
            {
                return result;
            }

            Debug.LogWarning(logTag + " Unknown value [" + value + "] of exercise parameter " + key + ", " + defaultValue + " is set");
            return defaultValue;
        }

        private bool CheckReady()
        {
            if (!IsServiceReady)
            {
                Debug.LogWarning(logTag + " The environment is not initialized: the change is ignored");
            }
            return IsServiceReady;
        }

        private void ValidateFail(string reason)
        {
            Debug.LogWarning(logTag + " " + reason);
            if (ObjectUtil.IsNotNull(OnValidateFail))
            {
                // OnValidateFail carries no reason; the reason goes only to the log.
                OnValidateFail();
            }
        }

        #endregion
    }
}
