using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Settings of the localization service: the folder of its text files (relative to the data path) and the
    /// localization settings it hands out.
    /// </summary>
    [CreateAssetMenu(fileName = "LocalizationDataSetting.asset", menuName = "Localization Data Setting", order = 2000)]
    public class LocalizationDataSetting : ScriptableObject
    {
        /// <summary>
        /// Combined with Application.dataPath by LocalizationService.
        /// </summary>
        public string LocalizationFolder = "configuration/localization";

        public List<ScriptableObject> Settings = new List<ScriptableObject>();

        public T GetSetting<T>() where T : ScriptableObject
        {
            // The first setting of type T (or derived from it) in list order, or null when there
            // is none.
            return Settings.OfType<T>().FirstOrDefault();
        }
    }
}
