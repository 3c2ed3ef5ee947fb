/*
 * PlayMaker action that checks, on entering its state, whether any modifier currently applied to
 * the environment configuration is an AquaplaningModifier, and fires the matching event. The
 * environment service arrives through Zenject method injection. When it is missing, no event
 * fires.
 */
using System.Linq;
using HutongGames.PlayMaker;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Environment")]
    [Tooltip("Check if aquaplaning is active")]
    public class CheckAquaplaningModifier : FsmStateAction
    {
        private IEnvironmentService environmentService;
        public FsmEvent AquaplaningActiveEvent;
        public FsmEvent AquaplaningDisabledEvent;

        [Zenject.Inject]
        public void Inject(IEnvironmentService environmentService)
        {
            this.environmentService = environmentService;
        }

        public override void OnEnter()
        {
            if (ObjectUtil.IsNotNull(environmentService))
            {
                if (environmentService.EnvironmentConfig.ModifiersApplied.Any(p => p is AquaplaningModifier) == true)
                {
                    Fsm.Event(AquaplaningActiveEvent);
                }
                else if (AquaplaningDisabledEvent != null)
                {
                    Fsm.Event(AquaplaningDisabledEvent);
                }
            }
        }
    }
}
