using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Current environment of the scene: daytime, weather, intensities, wind and the modifiers applied.
    /// A new configuration is a sunny day without wind nor modifiers (each modifier event off).
    /// </summary>
    public class EnvironmentConfiguration : EnvironmentConfigurationParams, IEnvironmentConfiguration
    {
        public EnvironmentParams.TDaytime CurrentDaytime { get; set; }
        public List<EnvironmentParams.TModifier> CurrentModifierEvents { get; } = new List<EnvironmentParams.TModifier>();
        public Dictionary<EnvironmentParams.TModifier, bool> CurrentModifierEventsState { get; set; } =
            Enum.GetValues(typeof(EnvironmentParams.TModifier)).Cast<EnvironmentParams.TModifier>().ToDictionary(modifier => modifier, modifier => false);
        public List<IModifierEnvironment> ModifiersApplied { get; } = new List<IModifierEnvironment>();
    }
}
