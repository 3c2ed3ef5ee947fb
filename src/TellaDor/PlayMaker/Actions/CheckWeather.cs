/*
 * PlayMaker action that fires TransitionEvent on state entry when the environment's current
 * weather equals WeathertoCheck, chosen in the editor. If the environment service was not
 * injected, or the weather differs, nothing fires.
 */
using HutongGames.PlayMaker;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Environment")]
    [Tooltip("CheckCurrentWeather")]
    public class CheckWeather : FsmStateAction
    {
        private IEnvironmentService environmentService;
        public EnvironmentParams.TWeather WeathertoCheck;
        public FsmEvent TransitionEvent;

        [Zenject.Inject]
        public void Inject(IEnvironmentService environmentService)
        {
            this.environmentService = environmentService;
        }

        public override void OnEnter()
        {
            if (ObjectUtil.IsNotNull(environmentService) && environmentService.EnvironmentConfig.CurrentWeather == WeathertoCheck)
            {
                Fsm.Event(TransitionEvent);
            }
        }
    }
}
