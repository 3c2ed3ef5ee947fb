using TellaDor.HUD;
using UnityEngine;
using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// The localization services that translate your text properly
    /// Remember that this service has an important initialization cost, no use in order service while
    /// is not ready
    /// 
    /// For delegate a service, you can encapsulate this service into another and when it is ready for
    /// ask the service
    /// Also any call to a localization service before it is ready will return a default error value
    /// 
    /// The client can look for the default language in iCube File, any other button or set language
    /// </summary>
    public interface ILocalizationService : IGlobalService, System.IDisposable
	{
        /// <summary>
        /// According to the interface summary, calls made before the service is ready return a
        /// default error value instead of throwing. Check IsServiceReady before caching translated
        /// text.
        /// </summary>
        string LocalizationPath { get; set; }
		/// <summary>
		/// Get the specified key and returns the text translated
		/// </summary>
		/// <param name="key">Key. Set of strings that identifies a text</param>
		string Get (string key);

        string GetFromExercise(string key);


		/// <summary>
		/// Inits the add text. It can be used from outside the exercise to add specific texts on demand
		/// </summary>
		/// <param name="key">Key.  Set of strings that identifies a text</param>
		/// <param name="text">Text.</param>
        void AddText(string key, string text);

        /// <summary>
        /// Adds multiple loc keys at once to the loc service.
        /// </summary>
        /// <param name="textsWithkeys">Texts withkeys.</param>
        void AddText(Dictionary<string, string> textsWithkeys);


        /// <summary>
        /// Search the specified expression.It can search on the keys and/or the text. It returns all found elements
        /// </summary>
        /// <param name="expression">To be searched for.</param>
        /// <param name="searchType">Type.</param>
        /// <param name="searchMethod">Method.</param>
        List<KeyValuePair<string, string>> Search(string expression, SEARCH_TYPE searchType, SEARCH_METHOD searchMethod);
        
        /// <summary>
        /// Adds a json file with loc keys which will stay loaeded until the exercise is finished.
        /// </summary>
        /// <param name="path">Path.</param>
        void AddExerciseLocalizationFile(string path);

        /// <summary>
        /// Sets the current language used by the loc service.
        /// </summary>
        /// <param name="language">Language.</param>
        void SetCurrentLanguage(string language);

        /// <summary>
        /// Gets a localization setting
        /// </summary>
        /// <param name="key">Key.</param>
        T GetSetting<T>() where T : ScriptableObject;
    }

}
