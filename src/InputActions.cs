/// <summary>
/// Instructor (PI) environment actions read by EnvironmentInput: the Rewired action ids of the Environment category.
/// </summary>
public enum InputActions
{
    /// <summary>
    /// Each value is the Rewired action id itself, so an id read from Rewired casts straight to
    /// this enum and a member casts back to its id.
    /// </summary>
    daytime = RewiredActions.Environment_ChangeDaytime,
    weathers = RewiredActions.Environment_ChangeWeather,
    fog = RewiredActions.Environment_Fog,
    aquaplaning = RewiredActions.Environment_Aquaplaning,
    oil = RewiredActions.Environment_Oil,
    degradedAsphalt = RewiredActions.Environment_DegradedAsphalt,
    icyadherence = RewiredActions.Environment_Lateral_Adherence,

    /// <summary>
    /// Unlike daytime and weathers, which are bound to the change actions, these four members are
    /// each bound to one fixed time of day.
    /// </summary>
    setDusk = RewiredActions.Environment_SetTimeDusk,
    setDay = RewiredActions.Environment_SetTimeDay,
    setDawn = RewiredActions.Environment_SetTimeDawn,
    setNight = RewiredActions.Environment_SetTimeNight,

    /// <summary>
    /// Each weather kind has its own set action.
    /// </summary>
    setSunny = RewiredActions.Environment_SetWeatherSunny,
    setCloudy = RewiredActions.Environment_SetWeatherCloudy,
    setRainy = RewiredActions.Environment_SetWeatherRainy,
    setIcy = RewiredActions.Environment_SetWeatherIcy,
    setHail = RewiredActions.Environment_SetWeatherHail,
    setSnow = RewiredActions.Environment_SetWeatherSnow,

    /// <summary>
    /// Three members set a fixed weather intensity, and setWeatherIntensityModerate is bound to the
    /// Mid action; the last two step the intensity up or down.
    /// </summary>
    setWeatherIntensityLow = RewiredActions.Environment_SetIntensityLow,
    setWeatherIntensityModerate = RewiredActions.Environment_SetIntensityMid,
    setWeatherIntensityHigh = RewiredActions.Environment_SetIntensityHigh,
    upIntensity = RewiredActions.Environment_UpIntensityWeather,
    downIntensity = RewiredActions.Environment_DownIntensityWeather,

    /// <summary>
    /// Wind intensity goes down to None, and windUpIntensityNone and windDownIntensityNone are
    /// bound to the step-up and step-down wind actions.
    /// </summary>
    windSetIntensityHigh = RewiredActions.Environment_SetHighIntensityWind,
    windSetIntensityModerate = RewiredActions.Environment_SetMediumIntensityWind,
    windSetIntensityLow = RewiredActions.Environment_SetLowIntensityWind,
    windSetIntensityNone = RewiredActions.Environment_SetNoneIntensityWind,
    windUpIntensityNone = RewiredActions.Environment_UpIntensityWind,
    windDownIntensityNone = RewiredActions.Environment_DownIntensityWind,

    /// <summary>
    /// Each compass direction of the wind has its own set action.
    /// </summary>
    windSetWest = RewiredActions.Environment_SetWestWind,
    windSetEast = RewiredActions.Environment_SetEastWind,
    windSetSouth = RewiredActions.Environment_SetSouthWind,
    windSetNorth = RewiredActions.Environment_SetNorthWind
}
