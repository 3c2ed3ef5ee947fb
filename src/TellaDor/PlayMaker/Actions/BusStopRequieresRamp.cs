/*
 * Copies the selected bus stop's RampRequired flag into requieresRamp, either once when the state
 * is entered or on every frame when everyFrame is set. If no passengers service was injected, the
 * variable is left unchanged.
 */
using HutongGames.PlayMaker;
using Zenject;

using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Passengers")]
    public class BusStopRequieresRamp : FsmStateAction
    {
        [InjectOptional]
        IPassengersService passengersService;

        [UIHint(UIHint.FsmBool)]
        public FsmBool requieresRamp;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        public override void Reset()
        {
            requieresRamp = null;
            everyFrame = false;
        }
        public override void OnEnter()
        {
            base.OnEnter();
            DoNeedsRamp();

            // Finish is skipped when repeating, so OnUpdate keeps refreshing the value while the
            // state is active.
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoNeedsRamp();
        }

        void DoNeedsRamp()
        {
            if (ObjectUtil.IsNull(passengersService))
                return;
            requieresRamp.Value = passengersService.GetSelectedBusStop().RampRequired;
        }
    }
}
