/*
 * Turns button presses into changes to the simulated environment: daytime, weather, weather
 * intensity, road modifiers, and wind intensity and direction. Init builds one parameterless
 * delegate per fixed setting. Each frame the base class calls Tick only while the environment
 * service reports ready. Tick then polls every mapped input action and runs the delegate, or the
 * matching service method, for each button pressed down. Because all checks run every frame,
 * several buttons pressed in the same frame are all applied, in the order Tick lists them.
 */
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using System;
using Zenject;

public class EnvironmentInput : BasicPIInputProxy {
    /// <summary>
    /// The service that every delegate and method-group call in this class acts on.
    /// </summary>
    [Inject]
    private IEnvironmentService environmentService;

    /// <summary>
    /// Each delegate wraps a single service call with a fixed enum argument, so that it fits the
    /// parameterless Action that CheckInputAndDo expects. They stay null until Init runs, and
    /// invoking a null one on a press would throw.
    /// </summary>
    private Action fogAction;
    private Action aquaplaningAction;
    private Action oilAction;
    private Action asphaltAction;
    private Action duskAction;
    private Action dayAction;
    private Action dawnAction;
    private Action nightAction;
    private Action sunnyAction;
    private Action cloudyAction;
    private Action rainyAction;
    private Action icyAction;
    private Action hailAction;
    private Action snowAction;
    private Action lowIntensityAction;
    private Action moderateIntensityAction;
    private Action highIntensityAction;
    private Action icyAdherentAction;
    private Action lowIntensityWindAction;
    private Action moderateIntensityWindAction;
    private Action highIntensityWindAction;
    private Action noneIntensityWindAction;
    private Action westWindAction;
    private Action eastWindAction;
    private Action southWindAction;
    private Action northWindAction;

    /// <summary>
    /// Runs once from the base Initialize. It only captures the service in closures and calls
    /// nothing on it, so it does not need the service to be ready.
    /// </summary>
    protected override void Init() {
        // Daytime and weather values go through SetModifier, the same method used for the road
        // modifiers below; the enum type of the argument selects which overload is called.
        duskAction = delegate { environmentService.SetModifier(EnvironmentParams.TDaytime.DUSK); };
        dayAction = delegate { environmentService.SetModifier(EnvironmentParams.TDaytime.DAY); };
        dawnAction = delegate { environmentService.SetModifier(EnvironmentParams.TDaytime.DAWN); };
        nightAction = delegate { environmentService.SetModifier(EnvironmentParams.TDaytime.NIGHT); };

        sunnyAction = delegate { environmentService.SetModifier(EnvironmentParams.TWeather.SUNNY); };
        cloudyAction = delegate { environmentService.SetModifier(EnvironmentParams.TWeather.CLOUDY); };
        icyAction = delegate { environmentService.SetModifier(EnvironmentParams.TWeather.ICY); };
        rainyAction = delegate { environmentService.SetModifier(EnvironmentParams.TWeather.RAINY); };
        hailAction = delegate { environmentService.SetModifier(EnvironmentParams.TWeather.HAIL); };
        snowAction = delegate { environmentService.SetModifier(EnvironmentParams.TWeather.SNOW); };

        // Weather intensity uses SetIntensity, and wind intensity further down uses
        // SetWindIntensity, with the same TIntensity values. Only the wind setter is given NONE.
        lowIntensityAction = delegate { environmentService.SetIntensity(EnvironmentParams.TIntensity.LOW); };
        moderateIntensityAction = delegate { environmentService.SetIntensity(EnvironmentParams.TIntensity.MODERATE); };
        highIntensityAction = delegate { environmentService.SetIntensity(EnvironmentParams.TIntensity.HIGH); };

        fogAction = delegate { environmentService.SetModifier(EnvironmentParams.TModifier.FOG); };
        aquaplaningAction = delegate { environmentService.SetModifier(EnvironmentParams.TModifier.AQUAPLANING); };
        oilAction = delegate { environmentService.SetModifier(EnvironmentParams.TModifier.OIL); };
        asphaltAction = delegate { environmentService.SetModifier(EnvironmentParams.TModifier.DEGRADEDASPHALT); };
        icyAdherentAction = delegate { environmentService.SetModifier(EnvironmentParams.TModifier.ICYADHERENCE); };

        lowIntensityWindAction = delegate { environmentService.SetWindIntensity(EnvironmentParams.TIntensity.LOW); };
        moderateIntensityWindAction = delegate { environmentService.SetWindIntensity(EnvironmentParams.TIntensity.MODERATE); };
        highIntensityWindAction = delegate { environmentService.SetWindIntensity(EnvironmentParams.TIntensity.HIGH); };
        noneIntensityWindAction = delegate { environmentService.SetWindIntensity(EnvironmentParams.TIntensity.NONE); };

        westWindAction = delegate { environmentService.SetWindDirection(EnvironmentParams.TDirection.WEST); };
        eastWindAction = delegate { environmentService.SetWindDirection(EnvironmentParams.TDirection.EAST); };
        southWindAction = delegate { environmentService.SetWindDirection(EnvironmentParams.TDirection.SOUTH); };
        northWindAction = delegate { environmentService.SetWindDirection(EnvironmentParams.TDirection.NORTH); };
    }


    /// <summary>
    /// Gates Tick: until the service is ready, button presses are ignored, not queued.
    /// </summary>
    protected override bool IsReady() {
        return environmentService.IsServiceReady;
    }

    protected override void Tick() {
        // Cycling actions are passed as method groups, so a new delegate bound to the service is
        // created on each call to Tick; no cached field is needed.
        CheckInputAndDo((int)InputActions.daytime, environmentService.NextDaytime);
        CheckInputAndDo((int)InputActions.weathers, environmentService.NextWeather);
        CheckInputAndDo((int)InputActions.fog, fogAction);
        CheckInputAndDo((int)InputActions.aquaplaning, aquaplaningAction);
        CheckInputAndDo((int)InputActions.oil, oilAction);
        CheckInputAndDo((int)InputActions.degradedAsphalt, asphaltAction);
        CheckInputAndDo((int)InputActions.icyadherence, icyAdherentAction);

        // If setDusk and setDay are both pressed in one frame, dusk is applied first and day
        // second, following the order of these calls.
        CheckInputAndDo((int)InputActions.setDusk, duskAction);
        CheckInputAndDo((int)InputActions.setDay, dayAction);
        CheckInputAndDo((int)InputActions.setDawn, dawnAction);
        CheckInputAndDo((int)InputActions.setNight, nightAction);

        CheckInputAndDo((int)InputActions.setSunny, sunnyAction);
        CheckInputAndDo((int)InputActions.setCloudy, cloudyAction);
        CheckInputAndDo((int)InputActions.setRainy, rainyAction);
        CheckInputAndDo((int)InputActions.setIcy, icyAction);
        CheckInputAndDo((int)InputActions.setHail, hailAction);
        CheckInputAndDo((int)InputActions.setSnow, snowAction);

        CheckInputAndDo((int)InputActions.setWeatherIntensityLow, lowIntensityAction);
        CheckInputAndDo((int)InputActions.setWeatherIntensityModerate, moderateIntensityAction);
        CheckInputAndDo((int)InputActions.setWeatherIntensityHigh, highIntensityAction);
        // Relative steps on weather intensity, as opposed to the absolute setters just above.
        CheckInputAndDo((int)InputActions.upIntensity, environmentService.UpIntensity);
        CheckInputAndDo((int)InputActions.downIntensity, environmentService.DownIntensity);

        CheckInputAndDo((int)InputActions.windSetIntensityHigh, highIntensityWindAction);
        CheckInputAndDo((int)InputActions.windSetIntensityModerate, moderateIntensityWindAction);
        CheckInputAndDo((int)InputActions.windSetIntensityLow, lowIntensityWindAction);
        CheckInputAndDo((int)InputActions.windSetIntensityNone, noneIntensityWindAction);
        // These two step the wind intensity up and down through the service; the action names are
        // used as they stand.
        CheckInputAndDo((int)InputActions.windUpIntensityNone, environmentService.UpWindIntensity);
        CheckInputAndDo((int)InputActions.windDownIntensityNone, environmentService.DownWindIntensity);
        CheckInputAndDo((int)InputActions.windSetWest, westWindAction);
        CheckInputAndDo((int)InputActions.windSetEast, eastWindAction);
        CheckInputAndDo((int)InputActions.windSetSouth, southWindAction);
        CheckInputAndDo((int)InputActions.windSetNorth, northWindAction);
    }
}
