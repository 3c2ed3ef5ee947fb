/*
 * Keeps ConfigurableSetting objects keyed by their type in two tables, one for global services and
 * one for the current scene, and returns them by type on request.
 */
using TellaDor.Services;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Configuration
{
    public class ConfigurableSettingsManager
    {
        private Dictionary<Type, ConfigurableSetting> _globalConfig;
        private Dictionary<Type, ConfigurableSetting> _sceneConfig;

        public ConfigurableSettingsManager()
        {
            _globalConfig = new Dictionary<Type, ConfigurableSetting>();
            _sceneConfig = new Dictionary<Type, ConfigurableSetting>();
        }

        public void Write(IService service, IConfigurationSettings settings)
        {
            List<ConfigurableSetting> settingsList = settings.GetSettings();

            for (int i = 0; i < settingsList.Count; i++)
            {
                ConfigurableSetting setting = settingsList[i];

                // A global service's settings are written into both tables, so scene lookups also
                // find them. Any other service writes only the scene table.
                if (service is IGlobalService)
                {
                    setting.Write(ref _globalConfig);
                    setting.Write(ref _sceneConfig);
                }
                else
                {
                    setting.Write(ref _sceneConfig);
                }
            }
        }

        public T GetSetting<T>() where T : ConfigurableSetting
        {
            Type type = typeof(T);
            // Only the scene table is searched. A type that was never written logs a warning and
            // yields null, so callers must check the result.
            if (_sceneConfig == null || !_sceneConfig.ContainsKey(type))
            {
                Debug.LogWarning(string.Format(" No existe setting definido para {0}", type));
                return null;
            }
            return (T)_sceneConfig[type];
        }
    }
}
