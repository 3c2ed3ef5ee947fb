/*
 * Sends an event on each update while perception reports the vehicle in its correct lane.
 * Perception comes from the vehicle-ready callback registered at injection.
 */
using DevelopmentToolkit.Utils;
using HutongGames.PlayMaker;
using Perception;
using Sirenix.Serialization;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when vehicle is in a correct lane")]
    public class UsingCorrectLane : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send.")]
        public FsmEvent sendEvent;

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

        /// <summary>
        /// Entry runs no check, so the first event can only come on the first update after
        /// entering.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnUpdate()
        {
            CheckLane();
        }

        private void CheckLane()
        {
            // This is the exact complement of the test in UsingLaneReserved, which fires when this
            // one does not, provided perception exists.
            if (ObjectUtil.IsNotNull(vehiclePerception) && vehiclePerception.IsInCorrectLane)
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }
    }
}
