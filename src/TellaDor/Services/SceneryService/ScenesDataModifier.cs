using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    /// <summary>
    /// The scenery settings (basic, vegetation ...) that one scenery uses in place of the defaults.
    /// </summary>
    [Serializable]
    public class ScenesDataModifier
    {
        [SerializeField] private List<ScenerySetting> _settings = new List<ScenerySetting>();

        /// <summary>
        /// The scenery's setting of type T, or null when it has none.
        /// </summary>
        public T GetScenerySetting<T>() where T : ScriptableObject
        {
            foreach (var setting in _settings)
            {
                if (setting is T)
                {
                    return setting as T;
                }
            }
            return null;
        }
    }
}
