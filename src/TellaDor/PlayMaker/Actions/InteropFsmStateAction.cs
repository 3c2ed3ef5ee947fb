/*
 * Base for PlayMaker actions that send one interop request and leave the state through an event
 * chosen from the reply. OnEnter clears nextEvent and nextEventFired, then calls the subclass's
 * ExecuteInteropOperation. The subclass's reply handler sets nextEvent, and the first OnUpdate
 * that sees it fires it once and finishes the action. Helpers write exercise parameters into the
 * context, either from a scheduled ExerciseConfig with fixed defaults or from a training manager
 * template, and set the context's current exercise configuration.
 */
using HutongGames.PlayMaker;
using TellaDor.CodeQuality;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Interop;
using UnityEngine;
using Zenject;
namespace TellaDor.PlayMaker.Actions
{
    public abstract class InteropFsmStateAction : FsmStateAction
    {
        private readonly string logTag = typeof(InteropFsmStateAction).ToString();

        /// <summary>
        /// Event picked from the reply; null means no reply has been handled yet.
        /// </summary>
        protected FsmEvent nextEvent;
        /// <summary>
        /// Guards against firing twice; subclasses also check it before building their popup.
        /// </summary>
        protected bool nextEventFired;

        /// <summary>
        /// These three services are filled by Zenject injection and must be set before OnEnter
        /// runs.
        /// </summary>
        [Inject]
        protected IInteropService InteropService;
        [Inject]
        protected IConfiguration Configuration;
        [Inject]
        protected IContextService ContextService;

        /// <summary>
        /// Last reply, kept by subclasses that show its message and HasToInterrupt flag in an error
        /// popup.
        /// </summary>
        protected IInterOpResult storedResult;

        public abstract void ExecuteInteropOperation();

        public override void OnEnter()
        {
            base.OnEnter();

            // Reset before the request so a value left from an earlier visit to the state cannot
            // fire at once.
            nextEvent = null;
            nextEventFired = false;
            ExecuteInteropOperation();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (nextEvent != null && !nextEventFired)
            {
                nextEventFired = true;
                // nextEventFired is set before Fsm.Event, so the event is sent only once.
                Fsm.Event(nextEvent);
                Finish();
            }
        }

        protected void FillScheduledValues(ExerciseConfig fec)
        {
            AddScheduledValuesToContext(fec);
            // The configuration always comes from the first product exercise's template, not from
            // the scheduled values; those are kept only in the parameter map.
            ContextService.CurrentExerciseConfiguration = new ExerciseConfiguration(Configuration.ExerciseTemplatesDB[Configuration.ProductExercises[0]]);
        }

        private void AddScheduledValuesToContext(ExerciseConfig fec)
        {
            // Scenario and vehicle have no default: if their translation is null or empty, the key
            // is skipped with a warning.
            AddParameterToContext("SCENARIO", SocratesParametersTranslator.TranslateScenarioToSim(fec.Scenario));
            // Each empty field falls back to a fixed default, e.g. an empty DayTime stores "DAY"
            // and an empty TrafficIntensity stores "0.66"; several fields are also passed through
            // the translator.
            AddParameterToContext("DAYTIME", string.IsNullOrEmpty(fec.DayTime) ? "DAY" : SocratesParametersTranslator.TranslateDayTimeToSim(fec.DayTime));
            AddParameterToContext("WEATHER_TYPE", string.IsNullOrEmpty(fec.WeatherType) ? "SUNNY" : SocratesParametersTranslator.TranslateWeatherTypeToSim(fec.WeatherType));
            AddParameterToContext("WEATHER_INTENSITY", string.IsNullOrEmpty(fec.WeatherIntensity) ? "LOW" : fec.WeatherIntensity);
            AddParameterToContext("SPAWN_POINT", string.IsNullOrEmpty(fec.SpawnPoint) ? "1" : fec.SpawnPoint);
            AddParameterToContext("WIND_INTENSITY", string.IsNullOrEmpty(fec.WindIntensity) ? "MODERATE" : fec.WindIntensity);
            AddParameterToContext("WIND_DIRECTION", string.IsNullOrEmpty(fec.WindDirection) ? "EAST" : fec.WindDirection);
            AddParameterToContext("SESSION_TIME", string.IsNullOrEmpty(fec.SessionTime) ? BaseExerciseConfiguration.DEFAULT_EXERCISE_DURATION : fec.SessionTime);
            AddParameterToContext("SNOW_THICKNESS", string.IsNullOrEmpty(fec.SnowThickness) ? "0.0" : fec.SnowThickness);
            AddParameterToContext("VEHICLE_TYPE", SocratesParametersTranslator.TranslateVehicleToSim(fec.VehicleType));
            AddParameterToContext("TRANSMISSION_TYPE", string.IsNullOrEmpty(fec.TransmissionType) ? "MANUAL" : SocratesParametersTranslator.TranslateTransmissionTypeToSim(fec.TransmissionType));
            AddParameterToContext("WEIGHT_CHARGE", string.IsNullOrEmpty(fec.WeightCharge) ? "0.00" : SocratesParametersTranslator.TranslatePayLoadSizeToSim(fec.WeightCharge));
            AddParameterToContext("CHARGE_TYPE", string.IsNullOrEmpty(fec.ChargeType) ? "PASSENGERS" : SocratesParametersTranslator.TranslatePayLoadDistributionToSim(fec.ChargeType));
            AddParameterToContext("CHARGE_VISCOSITY", string.IsNullOrEmpty(fec.ChargeViscosity) ? "LOW" : fec.ChargeViscosity);
            AddParameterToContext("POSITION_CHARGE", string.IsNullOrEmpty(fec.PositionCharge) ? "MIDDLE" : fec.PositionCharge);
            AddParameterToContext("LAT_POSITION_CHARGE", string.IsNullOrEmpty(fec.LateralPositionCharge) ? "MIDDLE" : fec.LateralPositionCharge);
            AddParameterToContext("VERT_POSITION_CHARGE", string.IsNullOrEmpty(fec.VerticalPositionCharge) ? "BOTTOM" : fec.VerticalPositionCharge);
            AddParameterToContext("ABS", string.IsNullOrEmpty(fec.ABS) ? "DEACTIVATE" : fec.ABS);
            AddParameterToContext("ASR", string.IsNullOrEmpty(fec.ASR) ? "DEACTIVATE" : fec.ASR);
            AddParameterToContext("ESP", string.IsNullOrEmpty(fec.ESP) ? "DEACTIVATE" : fec.ESP);
            AddParameterToContext("SPEED_LIMITER", string.IsNullOrEmpty(fec.SpeedLimiter) ? "DEACTIVATE" : fec.SpeedLimiter);
            AddParameterToContext("CRUISE_SPEED", string.IsNullOrEmpty(fec.CruiseSpeed) ? "DEACTIVATE" : fec.CruiseSpeed);
            AddParameterToContext("BLIND_SPOT_SENSOR", string.IsNullOrEmpty(fec.BlindSpotSensor) ? "DEACTIVATE" : fec.BlindSpotSensor);
            AddParameterToContext("PARKING_SENSOR", string.IsNullOrEmpty(fec.ParkingSensor) ? "DEACTIVATE" : fec.ParkingSensor);
            AddParameterToContext("BRAKE_ASSISTANT", string.IsNullOrEmpty(fec.BrakeAssistant) ? "DEACTIVATE" : fec.BrakeAssistant);
            AddParameterToContext("CHAINS", string.IsNullOrEmpty(fec.Chains) ? "DEACTIVATE" : fec.Chains);
            AddParameterToContext("INCLINOMETER", string.IsNullOrEmpty(fec.Inclinometer) ? "DEACTIVATE" : fec.Inclinometer);
            AddParameterToContext("TRAFFIC_INTENSITY", string.IsNullOrEmpty(fec.TrafficIntensity) ? "0.66" : fec.TrafficIntensity);
            AddParameterToContext("BREATHALYZER_LEVEL", string.IsNullOrEmpty(fec.BreathalyzerLevel) ? "NONE" : fec.BreathalyzerLevel);
            AddParameterToContext("TIREDNESS_LEVEL", string.IsNullOrEmpty(fec.TirednessLevel) ? "NONE" : fec.TirednessLevel);
        }

        protected void FillValuesFromTrainingManagerExercise(ExerciseConfig fec, IExerciseTemplate tmExercise)
        {
            // With this setting equal to "0", parameters come from the template; with any other
            // value they come from the scheduled configuration. The current configuration is built
            // from the template either way.
            if (Configuration.GetStrValue("Configuration_EnableWebservices").Equals("0"))
            {
                AddTrainingManagerParametersToContext(tmExercise);
            }
            else
            {
                AddScheduledValuesToContext(fec);
            }
            ContextService.CurrentExerciseConfiguration = new ExerciseConfiguration(tmExercise);
        }

        protected void FillValuesFromTrainingManagerExercise(IExerciseTemplate tmExercise)
        {
            AddTrainingManagerParametersToContext(tmExercise);
            ContextService.CurrentExerciseConfiguration = new ExerciseConfiguration(tmExercise);
        }

        // The exercise's parameters; the time limit that the editor gives the exercise is its sessionTime
        private void AddTrainingManagerParametersToContext(IExerciseTemplate tmExercise)
        {
            foreach (Param p in tmExercise.Parameters)
            {
                AddParameterToContext(p.key, p.value);
            }
            // Written after the loop, so this is the last value stored for SESSION_TIME.
            AddParameterToContext("SESSION_TIME", tmExercise.ExerciseTime.ToString());
        }

        private void AddParameterToContext(string key, string value)
        {
            // Null or empty values are never stored; the key keeps whatever it held before.
            if (!string.IsNullOrEmpty(value))
            {
                Debug.Log(logTag + " Adding scheduled parameter [" + key + "] = [" + value + "]");
                ContextService.OriginalExerciseParameteres[key] = value;
            }
            else
            {
                Debug.LogWarning(logTag + " Value for key [" + key + "] is null");
            }
        }

    }

}
