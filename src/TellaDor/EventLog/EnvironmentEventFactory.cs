/*
 * Turns environment changes into history log entries: time of day, weather, surface modifiers,
 * intensity and dust cloud toggles. The constructor stores its services and calls Init. Init
 * subscribes handlers to the environment service and, when the environment events object exists,
 * to the dust cloud component under it. Each handler maps the reported value to a localization key
 * through one of the lookup tables and hands it to SendEvent. SendEvent stamps the entry with the
 * current time from the time manager and raises OnEvent. Dispose detaches the same handlers.
 */
using UnityEngine;
using System;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Train;
using System.Collections.Generic;
using TellaDor.Services;

namespace TellaDor.EventLog
{
    public class EnvironmentEventFactory : IEventFactory
    {
        /// <summary>
        /// Identifiers cast to int and stored on each log entry; modifier changes and dust cloud
        /// toggles both use ENVIRONMENT_MODIFIER.
        /// </summary>
        public enum ENVIRONMENT_EVENT_ID
        {
            DAYTIME = 225,
            WEATHER = 226,
			ENVIRONMENT_MODIFIER = 227,
            INTENSITY = 228,
        }


        /// <summary>
        /// Untranslated keys stored on each log entry and resolved later through the localization
        /// service; the _DEACTIVATE keys are used when a modifier is switched off.
        /// </summary>
        public static class EnvironmentLocalizationKeys
        {
            public const string LOC_DAWN = "Locution_0134";
            public const string LOC_DAY = "Locution_0136";
            public const string LOC_DUSK = "Locution_0138";
            public const string LOC_NIGHT = "Locution_0140";
            public const string LOC_SUNNY = "Locution_0357";
            public const string LOC_CLOUDY = "Locution_0125";
            public const string LOC_RAIN = "Locution_0314";
            public const string LOC_ICY = "Locution_0167";
            public const string LOC_HAIL = "Locution_0170";
            public const string LOC_SNOW = "Locution_0560";
            public const string LOC_AQUAPLANNING = "Locution_0228";
            public const string LOC_DEGRADED_ASPHALT = "Locution_0230";
            public const string LOC_DUST_CLOUD = "Locution_0745";
            public const string LOC_FOGGY = "Locution_0162";
            public const string LOC_OIL = "Locution_0281";
            public const string LOC_ICY_ADHERENCE = "Locution_1207";
            public const string LOC_AQUAPLANNING_DEACTIVATE = "Locution_1337";
            public const string LOC_DEGRADED_ASPHALT_DEACTIVATE = "Locution_1340";
            public const string LOC_DUST_CLOUD_DEACTIVATE = "Locution_1341";
            public const string LOC_FOGGY_DEACTIVATE = "Locution_1336";
            public const string LOC_OIL_DEACTIVATE = "Locution_1338";
            public const string LOC_ICY_ADHERENCE_DEACTIVATE = "Locution_1342";
            public const string LOC_LOW = "Locution_0549";
            public const string LOC_MODERATE = "Locution_0550";
            public const string LOC_HIGH = "Locution_0551";
        }

        /// <summary>
        /// Handlers read these tables with the indexer, so a value with no entry throws
        /// KeyNotFoundException inside the handler instead of producing a log entry.
        /// </summary>
        private Dictionary<EnvironmentParams.TDaytime, string> daytimeDictionary = new Dictionary<EnvironmentParams.TDaytime, string>(){
            {EnvironmentParams.TDaytime.DAY, EnvironmentLocalizationKeys.LOC_DAY},
            {EnvironmentParams.TDaytime.DUSK, EnvironmentLocalizationKeys.LOC_DUSK},
            {EnvironmentParams.TDaytime.NIGHT, EnvironmentLocalizationKeys.LOC_NIGHT},
            {EnvironmentParams.TDaytime.DAWN, EnvironmentLocalizationKeys.LOC_DAWN}
        };

        private Dictionary<EnvironmentParams.TWeather, string> weatherDictionary = new Dictionary<EnvironmentParams.TWeather, string>(){
            {EnvironmentParams.TWeather.SUNNY, EnvironmentLocalizationKeys.LOC_SUNNY},
            {EnvironmentParams.TWeather.CLOUDY, EnvironmentLocalizationKeys.LOC_CLOUDY},
            {EnvironmentParams.TWeather.RAINY, EnvironmentLocalizationKeys.LOC_RAIN},
            {EnvironmentParams.TWeather.ICY, EnvironmentLocalizationKeys.LOC_ICY},
            {EnvironmentParams.TWeather.HAIL, EnvironmentLocalizationKeys.LOC_HAIL},
            {EnvironmentParams.TWeather.SNOW, EnvironmentLocalizationKeys.LOC_SNOW}
        };

        /// <summary>
        /// Keyed by the pair (modifier, enabled), so each modifier has one key for switching on and
        /// one for switching off. Tuple compares by value, which is why OnEnvModifier can look up
        /// with a freshly built tuple. For example, (FOG, false) resolves to LOC_FOGGY_DEACTIVATE.
        /// </summary>
        private Dictionary<Tuple<EnvironmentParams.TModifier, bool>, string> envModifierDictionary = new Dictionary<Tuple<EnvironmentParams.TModifier, bool>, string>(){
            {new Tuple<EnvironmentParams.TModifier, bool>(EnvironmentParams.TModifier.AQUAPLANING, true),            EnvironmentLocalizationKeys.LOC_AQUAPLANNING},
            {new Tuple<EnvironmentParams.TModifier, bool>(EnvironmentParams.TModifier.DEGRADEDASPHALT, true),        EnvironmentLocalizationKeys.LOC_DEGRADED_ASPHALT},
            {new Tuple<EnvironmentParams.TModifier, bool>(EnvironmentParams.TModifier.FOG, true),                    EnvironmentLocalizationKeys.LOC_FOGGY},
            {new Tuple<EnvironmentParams.TModifier, bool>(EnvironmentParams.TModifier.OIL, true),                    EnvironmentLocalizationKeys.LOC_OIL},
            {new Tuple<EnvironmentParams.TModifier, bool>(EnvironmentParams.TModifier.ICYADHERENCE, true),           EnvironmentLocalizationKeys.LOC_ICY_ADHERENCE},
            {new Tuple<EnvironmentParams.TModifier, bool>(EnvironmentParams.TModifier.AQUAPLANING, false),           EnvironmentLocalizationKeys.LOC_AQUAPLANNING_DEACTIVATE},
            {new Tuple<EnvironmentParams.TModifier, bool>(EnvironmentParams.TModifier.DEGRADEDASPHALT, false),       EnvironmentLocalizationKeys.LOC_DEGRADED_ASPHALT_DEACTIVATE},
            {new Tuple<EnvironmentParams.TModifier, bool>(EnvironmentParams.TModifier.FOG, false),                   EnvironmentLocalizationKeys.LOC_FOGGY_DEACTIVATE},
            {new Tuple<EnvironmentParams.TModifier, bool>(EnvironmentParams.TModifier.OIL, false),                   EnvironmentLocalizationKeys.LOC_OIL_DEACTIVATE},
            {new Tuple<EnvironmentParams.TModifier, bool>(EnvironmentParams.TModifier.ICYADHERENCE, false),          EnvironmentLocalizationKeys.LOC_ICY_ADHERENCE_DEACTIVATE}
        };

        /// <summary>
        /// Has no entry for NONE; OnIntensity returns before the lookup for that value.
        /// </summary>
        private Dictionary<EnvironmentParams.TIntensity, string> intensityDictionary = new Dictionary<EnvironmentParams.TIntensity, string>(){
            {EnvironmentParams.TIntensity.LOW, EnvironmentLocalizationKeys.LOC_LOW},
            {EnvironmentParams.TIntensity.MODERATE, EnvironmentLocalizationKeys.LOC_MODERATE},
            {EnvironmentParams.TIntensity.HIGH, EnvironmentLocalizationKeys.LOC_HIGH}
        };

        private IEnvironmentService environmentService;
        private IEnvironmentComponents environmentComponents;
        private SMKTimeManager _jaltalorTimeManager;
        private ILocalizationService _localizationService;

        /// <summary>
        /// Raised once for each environment change that maps to a key, carrying a fully built
        /// entry.
        /// </summary>
        public event Action<EventHistoryLog> OnEvent;

        public EnvironmentEventFactory(IEnvironmentService environmentService
            , IEnvironmentComponents environmentComponents
            , SMKTimeManager jaltalorTimeManager
            , ILocalizationService localizationServices)
        {
            this.environmentService = environmentService;
            this.environmentComponents = environmentComponents;
            this._jaltalorTimeManager = jaltalorTimeManager;
            this._localizationService = localizationServices;
            // Subscription happens during construction, so the factory reports changes as soon as
            // it exists. Each further call to Init adds one more subscription per handler, while
            // Dispose removes one.
            this.Init();
        }

        public void Init()
        {
            this.environmentService.OnDaytime += OnDaytime;
            this.environmentService.OnWeather += OnWeather;
            this.environmentService.OnEnvModifier += OnEnvModifier;
            this.environmentService.OnIntensity += OnIntensity;

            GameObject envEvent = this.environmentComponents.EnvEvents;
            // Unity's implicit bool conversion is false both for null and for a destroyed
            // GameObject, so the dust cloud hookup is skipped in either case.
            if (envEvent)
            {
                // Takes the first DustCloudEnvironment found on this object or its children;
                // Dispose repeats the same search to find the component to detach from.
                DustCloudEnvironment dust = envEvent.GetComponentInChildren<DustCloudEnvironment>();
                dust.OnEnvEvent += OnDustCloudEvent;
            }
        }


        private void OnDaytime(EnvironmentParams.TDaytime value)
        {
            SendEvent(ENVIRONMENT_EVENT_ID.DAYTIME, this.daytimeDictionary[value]);
        }
        private void OnWeather(EnvironmentParams.TWeather value)
        {
            SendEvent(ENVIRONMENT_EVENT_ID.WEATHER, this.weatherDictionary[value]);
        }
        private void OnEnvModifier(EnvironmentParams.TModifier value, bool isenabled)
        {
            // A new tuple built from the value and the flag matches the stored key because Tuple
            // equality compares its items.
            SendEvent(ENVIRONMENT_EVENT_ID.ENVIRONMENT_MODIFIER, this.envModifierDictionary[new Tuple<EnvironmentParams.TModifier, bool>(value, isenabled)]);
        }
        private void OnIntensity(EnvironmentParams.TIntensity value)
        {
            // NONE produces no log entry at all.
            if (value.Equals(EnvironmentParams.TIntensity.NONE)) return;
            SendEvent(ENVIRONMENT_EVENT_ID.INTENSITY, this.intensityDictionary[value]);
        }
        private void OnDustCloudEvent(IEnvironmentEvent environmentevent, bool isenabled)
        {
            // Dust cloud changes come from the component rather than the service and carry no
            // modifier value, so the key is chosen from the flag alone and the event argument is
            // not read.
            SendEvent(ENVIRONMENT_EVENT_ID.ENVIRONMENT_MODIFIER, isenabled ? EnvironmentLocalizationKeys.LOC_DUST_CLOUD : EnvironmentLocalizationKeys.LOC_DUST_CLOUD_DEACTIVATE);
        }

        /// <summary>
        /// Mirrors Init. It only detaches handlers if the service and the EnvEvents object are the
        /// same ones Init used; otherwise the handlers stay attached and keep raising OnEvent.
        /// </summary>
        public void Dispose()
        {
            this.environmentService.OnDaytime -= OnDaytime;
            this.environmentService.OnWeather -= OnWeather;
            this.environmentService.OnEnvModifier -= OnEnvModifier;
            this.environmentService.OnIntensity -= OnIntensity;

            GameObject envEvent = this.environmentComponents.EnvEvents;
            if (envEvent)
            {
                DustCloudEnvironment dust = envEvent.GetComponentInChildren<DustCloudEnvironment>();
                dust.OnEnvEvent -= OnDustCloudEvent;
            }
        }

        private void SendEvent(ENVIRONMENT_EVENT_ID eventId, string localizationKey)
        {
            // Each entry gets the event id as an int, the untranslated key, the time at the moment
            // of the change, and the localization service so the entry can translate the key
            // itself.
            OnEvent(new EnvironmentHistoryLog((int)eventId, localizationKey, this._jaltalorTimeManager.GetCurrentTime(), this._localizationService));
        }
    }
}
