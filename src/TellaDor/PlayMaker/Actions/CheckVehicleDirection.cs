/*
 * Sends an event whenever the perceived driving direction disagrees with the direction state held
 * in isCorrectVehicleDirection. The perception controller is fetched in the vehicle-ready callback
 * registered during injection, and checks are skipped until then. The check runs on entering the
 * state and on every update with no latch, so the event is sent on each frame the mismatch lasts.
 */
using DevelopmentToolkit.Utils;
using HutongGames.PlayMaker;
using Perception;
using Sirenix.Serialization;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback about the direction of the vehicle on the road")]
    public class CheckVehicleDirection : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("The event to send when the direction of the vehicle changes.")]
        [RequiredField]
        public FsmEvent sendEvent;

        /// <summary>
        /// Only read here; it tells the check which direction is currently assumed, so that only a
        /// change from it raises the event.
        /// </summary>
        [Tooltip("Is correct the direction of the vehicle now?")]
        public FsmBool isCorrectVehicleDirection;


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
            CheckDirection();
        }

        public override void OnUpdate()
        {
            CheckDirection();
        }

        private void CheckDirection()
        {
            if (ObjectUtil.IsNull(vehiclePerception))
            {
                return;
            }
            // Mismatch in either sense: flagged correct while driving the opposite way, or flagged
            // incorrect while driving the right way.
            if (isCorrectVehicleDirection.Value && vehiclePerception.IsDrivingInOppositeDirection ||
                !isCorrectVehicleDirection.Value && !vehiclePerception.IsDrivingInOppositeDirection)
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }
    }
}
