namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Helpers on the environment modifiers.
    /// </summary>
    public static class EnvironmentUtils
    {
        /// <summary>
        /// Kind of an environment modifier, as it travels in the net messages.
        /// </summary>
        public enum ModifierType
        {
            Invalid,
            Sunny,
            Cloudy,
            Rainy,
            Icy,
            Hail,
            Snow,
            Aquaplaning,
            DegradedAsphalt,
            Fog,
            Oil,
            IcyAdherent,
            Wind,
            Daytime
        }

        /// <summary>
        /// Gets the kind of a modifier, or Invalid if it is null or of no known kind.
        /// </summary>
        public static ModifierType GetModifierType(IModifierEnvironment modifier)
        {
            if (modifier is SunnyModifier) return ModifierType.Sunny;
            if (modifier is CloudyModifier) return ModifierType.Cloudy;
            if (modifier is RainyModifier) return ModifierType.Rainy;
            if (modifier is IcyModifier) return ModifierType.Icy;
            if (modifier is HailModifier) return ModifierType.Hail;
            if (modifier is SnowModifier) return ModifierType.Snow;
            if (modifier is AquaplaningModifier) return ModifierType.Aquaplaning;
            if (modifier is DegradedAsphaltModifier) return ModifierType.DegradedAsphalt;
            if (modifier is FogSetting) return ModifierType.Fog;
            if (modifier is OilModifier) return ModifierType.Oil;
            if (modifier is IcyAdherentModifier) return ModifierType.IcyAdherent;
            if (modifier is WindModifier) return ModifierType.Wind;
            if (modifier is DaytimeModifier) return ModifierType.Daytime;
            return ModifierType.Invalid;
        }
    }
}
