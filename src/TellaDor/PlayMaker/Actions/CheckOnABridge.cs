/*
 * Sends sendBridgeEvent on entering the state and again on every update for as long as the main
 * vehicle's perception reports it is on a bridge. Nothing limits it to one event per stay on the
 * bridge.
 */
using HutongGames.PlayMaker;
using Perception;
using Services.DataBus;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when user vehicle is on the bridge.")]
    public class CheckOnABridge : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when user vehicle is on the bridge.")]
        public FsmEvent sendBridgeEvent;

        private IVehicleService _vehicleService;
        private IVehiclePerceptionController _vehiclePerception;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            // The perception controller is only available after this callback has run.
            _vehicleService.SubscribeVehicleReady(OnServiceReady);
        }

        void OnServiceReady()
        {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            if (IsOnABridge())
            {
                Fsm.Event(eventTarget, sendBridgeEvent);
            }
        }

        public override void OnUpdate()
        {
            if (IsOnABridge())
            {
                Fsm.Event(eventTarget, sendBridgeEvent);
            }
        }

        bool IsOnABridge()
        {
            // Before onServiceReady assigns the perception controller this is false, so no event
            // is sent.
            return _vehiclePerception != null && _vehiclePerception.isOnABridge;
        }
    }
}
