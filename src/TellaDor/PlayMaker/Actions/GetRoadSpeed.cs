/*
 * Stores the speed of the user's current lane, taken from the traffic service, in maxRoadSpeed,
 * either once or each frame when everyFrame is set.
 */
using HutongGames.PlayMaker;
using TellaDor;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    public class GetRoadSpeed : FsmStateAction
    {
        ITrafficService TraficService;
        public FsmFloat maxRoadSpeed;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(ITrafficService TraficService)
        {
            this.TraficService = TraficService;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoGetSpeed();

            if (!everyFrame)
            {
                Finish();
            }

        }

        public override void OnUpdate()
        {
            DoGetSpeed();
        }

        void DoGetSpeed()
        {
            // When the traffic service is missing or not ready, the result is positive infinity. A
            // comparison such as speed > maxRoadSpeed then reads as no limit exceeded.
            maxRoadSpeed.Value = (TraficService != null && TraficService.IsServiceReady) ? TraficService.GetUserLaneSpeed() : float.PositiveInfinity;
        }

    }

}
