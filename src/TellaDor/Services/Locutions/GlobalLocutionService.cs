/*
 * Speaks localized text through the RTVoice Speaker and passes on its start and completion events.
 * GlobalInitialization must run first. It clears the cache, subscribes to the speaker events,
 * picks a voice for the configured TTS language, reads the speech rate from the product model and
 * then raises OnServiceReady. Locutions are cached by alias, and Speak loads any missing one from
 * the localization service before speaking it.
 */
using System.Collections.Generic;
using Crosstales.RTVoice.Model;
using TellaDor.Configuration;
using UnityEngine.Events;
using UnityEngine;
using System;
using Zenject;
using System.Linq;

namespace TellaDor.Services.Locutions
{
    public class GlobalLocutionService : MonoBehaviour, IGlobalLocutionService
    {
        [Inject] private IConfiguration configuration;
        [Inject] private ILocalizationService localizationService;

        /// <summary>
        /// Cache of locutions keyed by alias. A stored entry is reused by later Speak calls until
        /// ClearLocutions or GlobalInitialization empties the cache.
        /// </summary>
        readonly Dictionary<string, Locution> locutions = new Dictionary<string, Locution>();

        public event Action OnSpeakStarted;
        public event Action OnSpeakCompleted;
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public bool IsSpeaking { get { return Crosstales.RTVoice.Speaker.isSpeaking; } }
        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public Voice LoadedVoice { get; private set; }

        float LocutionRate;
        readonly string logTag = typeof(IGlobalLocutionService).Name;
        public void GlobalInitialization()
        {
            locutions.Clear();
            // Unsubscribing before subscribing stops a repeated GlobalInitialization from
            // attaching the handlers twice, which would raise each event twice per utterance.
            Crosstales.RTVoice.Speaker.OnSpeakStart -= OnSpeakStart;
            Crosstales.RTVoice.Speaker.OnSpeakComplete -= OnSpeakComplete;
            Crosstales.RTVoice.Speaker.OnSpeakStart += OnSpeakStart;
            Crosstales.RTVoice.Speaker.OnSpeakComplete += OnSpeakComplete;
            SetLanguague(configuration.TTSLanguage);
            LocutionRate = configuration.ProductModel.LocutionRate;
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        private void OnDestroy()
        {
            Crosstales.RTVoice.Speaker.OnSpeakStart -= OnSpeakStart;
            Crosstales.RTVoice.Speaker.OnSpeakComplete -= OnSpeakComplete;
        }

        ~GlobalLocutionService()
        {
            Crosstales.RTVoice.Speaker.OnSpeakStart -= OnSpeakStart;
            Crosstales.RTVoice.Speaker.OnSpeakComplete -= OnSpeakComplete;
        }

        public void LoadLocution(string locutionId)
        {
            LoadLocution(LoadLocutionFromLocalization(locutionId));
        }

        /// <summary>
        /// A locution with null or empty text is replaced by one built from the localization
        /// service for the same alias. The result overwrites any cached entry that has that alias.
        /// </summary>
        public void LoadLocution(Locution locution)
        {
            if (string.IsNullOrEmpty(locution.Text))
            {
                locution = LoadLocutionFromLocalization(locution.Alias);
            }
            locutions[locution.Alias] = locution;
        }

        Locution LoadLocutionFromLocalization(string locutionId)
        {
            return new Locution(locutionId, localizationService.Get(locutionId));
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        public void Speak(string locutionId)
        {
            // Text is cached on first use, so later calls with the same id skip the localization
            // lookup.
            if (!IsLocutionLoaded(locutionId))
            {
                LoadLocution(locutionId);
            }
            // Uses the current LocutionRate, so SetLocutionRate only affects calls made after it.
            // LoadedVoice is whatever SetLanguague last chose.
            Crosstales.RTVoice.Speaker.Speak(locutions[locutionId].Text , null, LoadedVoice, true, LocutionRate, 1, 1);
        }

        public void Speak(Locution locution)
        {
            // The locution is always stored first, so one passed with new text replaces a cached
            // locution of the same alias.
            LoadLocution(locution);
            Speak(locution.Alias);
        }

        #region events
        private void OnSpeakStart(Wrapper wrapper)
        {
            OnSpeakStarted?.Invoke();
        }

        void OnSpeakComplete(Wrapper wrapper)
        {
            OnSpeakCompleted?.Invoke();
        }
        #endregion

        bool IsLocutionLoaded(string locutionId)
        {
            return locutions.ContainsKey(locutionId);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        public void Stop()
        {
            // OnSpeakCompleted is raised here directly after silencing, separately from the
            // speaker's own completion event.
            Crosstales.RTVoice.Speaker.Silence();
            OnSpeakCompleted?.Invoke();
        }


        /// <summary>
        /// Picks the first voice whose culture contains the language text, ignoring case, so "en"
        /// matches "en-US". If nothing matches, a tag such as "es-MX" retries with the part before
        /// the dash, asking the speaker for the voices of culture "es". If neither step matches,
        /// LoadedVoice keeps its previous value.
        /// </summary>
        public void SetLanguague(string ttsLanguage)
        {
            var loadedVoices = Crosstales.RTVoice.Speaker.Voices.Where(
                v => v.Culture.ToLowerInvariant().Contains(ttsLanguage.ToLowerInvariant()));
            if (loadedVoices.Any())
            {
                LoadedVoice = loadedVoices.ElementAt(0);
            }
            else if (ttsLanguage.IndexOf("-") != -1)
            {
                var otherLoadedVoices = Crosstales.RTVoice.Speaker.VoicesForCulture(ttsLanguage.Substring(0, ttsLanguage.IndexOf("-")));
                if (otherLoadedVoices.Any())
                {
                    LoadedVoice = otherLoadedVoices.ElementAt(0);
                }
            }

            Debug.Log($"{logTag} TTS Voice: {LoadedVoice}");
        }

        public void SetLocutionRate(float locutionRate)
        {
            LocutionRate = locutionRate;
        }

        public void ClearLocutions()
        {
            locutions.Clear();
        }
    }
}
