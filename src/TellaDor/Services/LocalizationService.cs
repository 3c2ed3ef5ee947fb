using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Translates the texts of the simulator. The texts of a language are a JSON file of key/text pairs,
    /// "[LocalizationPath]/[language].json" (the language of the configuration at start); an exercise may add its
    /// own file. A key without text (or no key, as a popup without title gives) is returned as it is: when the texts
    /// of the language are not there, the service says so once and shows the keys.
    /// </summary>
    public class LocalizationService : ILocalizationService
    {
        private const string FileExtension = ".json";

        [Inject] private IConfiguration configuration;
        [Inject] private LocalizationDataSetting dataSetting;

        private readonly string logTag = typeof(LocalizationService).Name;
        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();
        private readonly Dictionary<string, string> exerciseTexts = new Dictionary<string, string>();
        private bool missingTextsReported;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public string LocalizationPath { get; set; }

        public void GlobalInitialization()
        {
            // Must be set before SetCurrentLanguage, which builds the file path from it.
            LocalizationPath = Path.Combine(Application.dataPath, dataSetting.LocalizationFolder);
            SetCurrentLanguage(configuration.Language);

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void SetCurrentLanguage(string language)
        {
            // Cleared before the file check, so a missing language leaves no texts of the previous
            // one and Get returns the keys. Texts added with AddText are cleared too.
            texts.Clear();
            var file = Path.Combine(LocalizationPath, language + FileExtension);
            if (!File.Exists(file))
            {
                // Logged only once for the service's lifetime; later missing languages are not
                // reported.
                ReportMissingTexts(string.Format("[{0}.{1}] Texts of language {2} not found ({3}): keys are shown instead",
                    ErrorCodes.GROUP_LOCALIZATION, ErrorCodes.CODE_LOCALIZATION_FILE_NOT_FOUND, language, file));
                return;
            }
            // A malformed file makes JsonConvert throw, leaving texts empty.
            AddText(ReadTexts(file));
            Debug.Log($"{logTag} Language {language}: {texts.Count} texts");
        }

        public string Get(string key)
        {
            string text;
            // Exercise texts take precedence over the language texts. A null key, or a key with no
            // text, is returned as given.
            if (key != null && (exerciseTexts.TryGetValue(key, out text) || texts.TryGetValue(key, out text)))
            {
                return text;
            }
            return key;
        }

        public string GetFromExercise(string key)
        {
            string text;
            return key != null && exerciseTexts.TryGetValue(key, out text) ? text : Get(key);
        }

        public void AddText(string key, string text)
        {
            // An existing key is overwritten, so the last text added wins.
            texts[key] = text;
        }

        public void AddText(Dictionary<string, string> textsWithkeys)
        {
            foreach (var text in textsWithkeys)
            {
                AddText(text.Key, text.Value);
            }
        }

        /// <summary>
        /// Searches the texts of a kind, told by the prefix of their keys (titles, descriptions, locutions or
        /// goals), whose text starts with or contains the expression (ignoring case).
        /// </summary>
        public List<KeyValuePair<string, string>> Search(string expression, SEARCH_TYPE searchType, SEARCH_METHOD searchMethod)
        {
            // Key case is ignored because the prefixes are lowercase, so "Title_Intro" is found by
            // TITLES. A key present in both dictionaries is listed twice. A null expression
            // throws.
            var prefix = KeyPrefix(searchType);
            var lowerExpression = expression.ToLowerInvariant();
            return texts.Concat(exerciseTexts)
                .Where(text => text.Key.ToLowerInvariant().StartsWith(prefix))
                .Where(text => searchMethod == SEARCH_METHOD.STARTS_WITH
                    ? text.Value.ToLowerInvariant().StartsWith(lowerExpression)
                    : text.Value.ToLowerInvariant().Contains(lowerExpression))
                .ToList();
        }

        public void AddExerciseLocalizationFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError($"{logTag} Exercise texts not found: {path}");
                return;
            }
            foreach (var text in ReadTexts(path))
            {
                // Files add up, and a key in a later file replaces the earlier text. Only Dispose
                // clears exercise texts.
                exerciseTexts[text.Key] = text.Value;
            }
        }

        public T GetSetting<T>() where T : ScriptableObject
        {
            return dataSetting.GetSetting<T>();
        }

        public void Dispose()
        {
            exerciseTexts.Clear();
            texts.Clear();
        }

        private static Dictionary<string, string> ReadTexts(string file)
        {
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file));
        }

        private static string KeyPrefix(SEARCH_TYPE searchType)
        {
            switch (searchType)
            {
                case SEARCH_TYPE.TITLES: return "title";
                case SEARCH_TYPE.DESCRIPTIONS: return "description";
                case SEARCH_TYPE.GOALS: return "goal";
                // Any other search type, LOCUTIONS included, searches "locution" keys.
                default: return "locution";
            }
        }

        private void ReportMissingTexts(string message)
        {
            // The flag is never reset, so at most one warning per service instance.
            if (missingTextsReported)
            {
                return;
            }
            missingTextsReported = true;
            Debug.LogWarning($"{logTag} {message}");
        }
    }
}
