/*
 * Declares the delegate types for environment notifications and the snapshot of the current
 * environment: daytime, weather, weather and wind intensity, wind direction, and modifiers with
 * their enabled state.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Action fired when the environment is configured
    /// to allow other listeners update the environment.
    /// </summary>
    public delegate void EnvironmentConfig(IEnvironmentConfiguration environmentConfiguration);
    public delegate void Daytime(EnvironmentParams.TDaytime value);
    public delegate void Weather(EnvironmentParams.TWeather value);
    /// <summary>
    /// Wind passes intensity and direction in one callback, unlike the single-value delegates
    /// around it.
    /// </summary>
    public delegate void WindConfig(EnvironmentParams.TIntensity intensity, EnvironmentParams.TDirection direction);
    /// <summary>
    /// Pairs a modifier with a flag saying whether it is being enabled or disabled.
    /// </summary>
    public delegate void EnvModifier(EnvironmentParams.TModifier value,bool isenabled);
    public delegate void Intensity(EnvironmentParams.TIntensity value);
    [Obsolete]
    public delegate void ModifierChange(IModifierEnvironment environmentModifier);
    public delegate void ModifierValidate();

    /// <summary>
    /// Environment ready for use.
    /// </summary>
    public interface IEnvironmentConfiguration
    {
        EnvironmentParams.TDaytime CurrentDaytime { get; }
        EnvironmentParams.TWeather CurrentWeather { get; }
        EnvironmentParams.TIntensity CurrentIntensity { get; }
        /// <summary>
        /// Wind intensity and the modifier state map are the only settable members here; every
        /// other member is get-only.
        /// </summary>
        EnvironmentParams.TIntensity CurrentIntensityWind { get; set; }
        EnvironmentParams.TDirection CurrentDirectionWind { get; }
        List<EnvironmentParams.TModifier> CurrentModifierEvents { get; }
        Dictionary<EnvironmentParams.TModifier, bool> CurrentModifierEventsState { get; set; }
        List<IModifierEnvironment> ModifiersApplied { get; }
    }
}
