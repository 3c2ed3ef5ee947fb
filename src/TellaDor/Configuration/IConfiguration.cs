/*
 * Gives read and write access to simulator configuration: parameter databases, product lists,
 * locale values and network mode. Typed getters and setters look values up by string key, and
 * GetSetting fetches a whole setting object by its type.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using Enumerable = System.Linq.Enumerable;

namespace TellaDor.Configuration
{
    public interface IConfiguration
    {
        void InitializeDefaultValues();

        /// <summary>
        /// Marked obsolete, so each use produces a compiler warning.
        /// </summary>
        [Obsolete]
        IProductModel ProductModel { get; }

        ParamDB OriginalSimParametersDB { get; }

        FoscamConfigDB FoscamConfigurationDB { get; }

        ConfigurationParamDB ConfigurationParametersDB { get; }

        ResultDB ResultsParametersDB { get; }


        string[] ProductVehicles { get; }
        string[] ProductScenes { get; }
        string[] ProductExercises { get; }
        string[] ProductWeathers { get; }

        Dictionary<string, ExerciseTemplate> ExerciseTemplatesDB { get; }

        NETWORK_MODE NetworkMode { get; }

        string Language { get; }

        string Country { get; }

        string TMBaseProduct { get; }

        string TTSLanguage { get; }

        string GetStrValue(string key);
        float GetFloatValue(string key);
        int GetIntValue(string key);

        T GetSetting<T>() where T : ConfigurableSetting;

        void SetStrValue(string key, string val);
        void SetFloatValue(string key, float val);
        void SetIntValue(string key, int val);
        string[] GetStrDomain(string key);
        int GetSoftwareType();
        /// <summary>
        /// Settable, unlike most members here, so the flag can be changed from outside.
        /// </summary>
        bool IsOtherSimulatorInstanceRunning { get; set; }

        string[] validProcesses { get; set; }

        IConfigInstructor ConfigurationInstructor { get; }
        bool FeedRegistry { get; }

        /// <summary>
        /// Takes a whole map of string parameters at once, unlike the typed single-key setters
        /// above.
        /// </summary>
        void SetConfigurationParams(Dictionary<string, string> configParams);
    }
}
