/*
 * Holds the scenery's serialized modifier presets and finds one by its modifier type, in the
 * TryGet style of an out value plus a bool.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.SceneryService;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Environment presets of the scenery: one modifier (daytime, weathers, events) per modifier type.
    /// </summary>
    [CreateAssetMenu(fileName = "EnvironmentSetting.asset", menuName = "ScenerySetting/Environment Setting", order = 2000)]
    [Serializable]
    public class EnvironmentSetting : ScenerySetting
    {
        [SerializeField] private List<ModifierEnvironment> _modifiers = new List<ModifierEnvironment>();

        public bool GetModifier(EnvironmentParams.TModifiers modifierType, out IModifierEnvironment modifier)
        {
            // A linear scan that returns the first match. With two entries of the same type, the
            // later one is never returned. Null entries in the list are skipped.
            for (int i = 0; i < _modifiers.Count; i++)
            {
                if (ObjectUtil.IsNotNull(_modifiers[i]) && _modifiers[i].ModifierType == modifierType)
                {
                    modifier = _modifiers[i];
                    return true;
                }
            }

            // Null with false means the scenery has no preset of this type.
            modifier = null;
            return false;
        }
    }
}
