/*
 * Sends the infraction event whenever perception reports that the vehicle has stepped on a
 * reserved node. It checks on entry and then on every update, with no latch. Perception arrives
 * through the vehicle-ready callback registered during injection, and nothing is sent before that.
 */
using DevelopmentToolkit.Utils;
using HutongGames.PlayMaker;
using Perception;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions"), Tooltip("Gets feedback when it has stepped on reserved node")]
    public class StepOnReservedNode : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when exists infraction.")]
        public FsmEvent sendInfractionEvent;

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

        public override void Reset()
        {
            // Clears the event target and event so that a freshly reset action starts empty.
            eventTarget = null;
            sendInfractionEvent = null;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            CheckYield();
        }

        public override void OnUpdate()
        {
            CheckYield();
        }

        private void CheckYield()
        {
            if (ObjectUtil.IsNotNull(vehiclePerception))
            {
                // Fires on every frame the flag stays set, not only when it first becomes true.
                if (vehiclePerception.HasSteppedOnReservedNode)
                {
                    Fsm.Event(eventTarget, sendInfractionEvent);
                }
            }
        }
    }
}
