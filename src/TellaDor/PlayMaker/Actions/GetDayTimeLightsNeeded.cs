/*
 * Sets an FSM bool from the environment's current time of day: true at night, dawn and dusk, false
 * otherwise. The action checks once on entry and finishes. When everyFrame is set, it keeps
 * checking on every update instead of finishing.
 */
using System;
using HutongGames.PlayMaker;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Environment")]
    [Tooltip("Get if the beam lights are needed")]
    public class GetDayTimeLightsNeeded : FsmStateAction
    {
        private IEnvironmentService environmentService;

        public FsmBool LightsNeeded;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Zenject.Inject]
        public void PostInject(IEnvironmentService environmentService)
        {
            this.environmentService = environmentService;
        }

        public override void OnEnter()
        {
            GetWeather();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            GetWeather();
        }

        private void GetWeather()
        {
            // Until the service is injected and reports ready, LightsNeeded keeps its previous
            // value.
            if(ObjectUtil.IsNotNull(environmentService) && environmentService.IsServiceReady)
            {
                var daytime = environmentService.EnvironmentConfig.CurrentDaytime;
                // Example: DUSK gives true, while any daytime value other than NIGHT, DAWN or DUSK
                // gives false.
                LightsNeeded.Value = daytime == EnvironmentParams.TDaytime.NIGHT || daytime == EnvironmentParams.TDaytime.DAWN || daytime == EnvironmentParams.TDaytime.DUSK;
            }
           
        }
    }
}
