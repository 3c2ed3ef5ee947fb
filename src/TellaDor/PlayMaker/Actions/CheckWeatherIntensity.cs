using HutongGames.PlayMaker;
using TellaDor.Services.EnvironmentService;


namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// PlayMaker action that fires TransitionEvent on state entry when the environment's current
    /// intensity equals IntensitytoCheck, chosen in the editor. If the environment service was not
    /// injected, or the intensity differs, nothing fires.
    /// </summary>
    [ActionCategory("Environment")]
    [Tooltip("CheckCurrentWeatherIntensity")]
    public class CheckWeatherIntensity : FsmStateAction
    {
        private IEnvironmentService environmentService;
        public EnvironmentParams.TIntensity IntensitytoCheck;
        public FsmEvent TransitionEvent;

        [Zenject.Inject]
        public void Inject(IEnvironmentService environmentService)
        {
            this.environmentService = environmentService;
        }

        public override void OnEnter()
        {
            if (ObjectUtil.IsNotNull(environmentService) && environmentService.EnvironmentConfig.CurrentIntensity == IntensitytoCheck)
            {
                Fsm.Event(TransitionEvent);
            }
        }
    }
}
