/*
 * Sends an event while an emergency vehicle is behind the user vehicle within a threshold
 * distance, checking on entry and on each update. OnEnter fixes the threshold, defaulting it to
 * 200 when it is unset or not positive, and writes it into the distance variable that the check
 * reads.
 */
using DevelopmentToolkit.Utils;
using HutongGames.PlayMaker;
using Perception;
using Sirenix.Serialization;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]    
    [Tooltip("Gets feedback when exists a emergency vehicle behind user vehicle at a distance")]
    public class HasEmergencyVehicle : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send.")]
        public FsmEvent sendEvent;

        [RequiredField]
        [Tooltip("Distance from which the vehicle user must away from the lane")]
        public float thresholdDistance = 0;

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
            // The replacement is written back to the field, so later entries keep 200.
            if (ObjectUtil.IsNull(thresholdDistance) || thresholdDistance <= 0)
            {
                thresholdDistance = 200;
            }
            // The check reads the distance variable rather than the field, so a change to that
            // variable during the state takes effect on the next update.
            distance.Value = thresholdDistance;
            CheckLane();
        }

        public override void OnUpdate()
        {
            CheckLane();
        }

        private void CheckLane()
        {
            // A distance equal to the threshold counts as within range.
            if (ObjectUtil.IsNotNull(vehiclePerception) && vehiclePerception.HasEmergencyVehicleBehind
                && vehiclePerception.EmergencyVehicleDistance <= distance.Value)
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }
    }
}
