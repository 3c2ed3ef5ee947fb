/*
 * Sends an event when a stop sign is perceived and its crossing is still in the Possible phase.
 * One check runs on entry and the action finishes unless everyFrame is set; otherwise every update
 * repeats it. Perception is supplied by the vehicle-ready callback registered at injection, and
 * nothing is sent while it is absent.
 */
using DevelopmentToolkit.Utils;
using HutongGames.PlayMaker;
using Perception;
using Zenject;
using static Perception.Stimulus.PrioritySignalStimulus;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions"), Tooltip("Gets feedback when exists a stop")]
    public class HasStop : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send.")]
        public FsmEvent sendEvent;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        private VehicleDynamics.IVehicleService vehicleService = null;
        private IVehiclePerceptionController vehiclePerception = null;

        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService _vehicleService)
        {
            vehicleService = _vehicleService;
            vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        private void onServiceReady()
        {
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            CheckStop();
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            CheckStop();
        }

        private void CheckStop()
        {
            if (ObjectUtil.IsNotNull(vehiclePerception))
            {
                if (vehiclePerception.HasStop)
                {
                    // Once the crossing is Doing or Finished, nothing is sent here; DoStop is the
                    // action in this set that reacts to those phases.
                    if(vehiclePerception.CurrentStopStatus == IntersectionStatus.Possible)
                    {
                        Fsm.Event(eventTarget, sendEvent);
                    }
                }
            }
        }
    }
}
