/*
 * Stores configurable settings by type, with typed get and set and a listing of every stored
 * setting.
 */
using System.Collections.Generic;
using TellaDor.Configuration.Settings;
using TellaDor.Services;

namespace TellaDor.Configuration
{
    public interface IConfigurationSettings
    {
        T GetSetting<T>() where T : ConfigurableSetting;
        
        void SetSetting<T>(T setting) where T : ConfigurableSetting;

        List<ConfigurableSetting> GetSettings(); 
    }
}
