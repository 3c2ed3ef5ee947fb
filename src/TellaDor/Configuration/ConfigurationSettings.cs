/*
 * Keeps at most one ConfigurableSetting per type, keyed by the generic type argument used to store
 * it, and lets callers fetch one by type or list them all.
 */
using TellaDor.Services.SceneryService;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Configuration
{
    public class ConfigurationSettings : IConfigurationSettings
    {
        private Dictionary<Type, ConfigurableSetting> _settings = new Dictionary<Type, ConfigurableSetting>();

        private CameraScenerySetting CameraScenerySetting;

        /// <summary>
        /// The lookup uses typeof(T), not the runtime type of the object. A setting stored with
        /// SetSetting&lt;ConfigurableSetting&gt;(x) is not found by GetSetting for x's subclass. A
        /// missing entry logs a warning and returns null.
        /// </summary>
        public T GetSetting<T>() where T : ConfigurableSetting
        {
            Type settingType = typeof(T);
            if ((_settings != null) && _settings.ContainsKey(settingType))
                return (T)_settings[settingType];

            Debug.LogWarning($"No existe setting definido para {settingType}");
            return null;
        }

        public void SetSetting<T>(T setting) where T : ConfigurableSetting
        {
            _settings[typeof(T)] = setting;
        }

        public List<ConfigurableSetting> GetSettings()
        {
            return _settings.Values.ToList();
        }
    }
}
