/*
 * Sends the continue event as soon as no emergency vehicle is behind within the threshold
 * distance, checking on entry and on every update. Perception comes from the vehicle-ready
 * callback registered at injection, and the check also continues while it is missing.
 */
using DevelopmentToolkit.Utils;
using HutongGames.PlayMaker;
using Perception;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Checks the behavior of giving priority to emergency vehicle.")]
    public class GivePriorityToEmergencyVehicle : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when there is a correct stop.")]
        public FsmEvent sendContinueEvent;

        [RequiredField]
        [Tooltip("Threshold distance to emergency vehicle")]
        public FsmFloat distance;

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
            CheckPriority();
        }

        public override void OnUpdate()
        {
            CheckPriority();
        }

        private void CheckPriority()
        {
            // Continue when perception is missing, when no emergency vehicle is behind, or when it
            // is farther than distance; at exactly distance the state keeps waiting. For the same
            // distance this is the complement of the condition in HasEmergencyVehicle.
            if (ObjectUtil.IsNull(vehiclePerception) || !vehiclePerception.HasEmergencyVehicleBehind || vehiclePerception.EmergencyVehicleDistance > distance.Value)
            {
                Fsm.Event(eventTarget, sendContinueEvent);
            }
        }
    }
}
