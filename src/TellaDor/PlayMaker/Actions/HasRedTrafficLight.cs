/*
 * Sends an event when a red traffic light is perceived ahead and its crossing is still in the
 * Possible phase. OnEnter checks once and finishes unless everyFrame is set, in which case
 * OnUpdate repeats the check. Perception comes from the vehicle-ready callback registered during
 * injection, and nothing is sent while it is missing.
 */
using DevelopmentToolkit.Utils;
using HutongGames.PlayMaker;
using Perception;
using Perception.Stimulus;
using Zenject;
using static Perception.Stimulus.PrioritySignalStimulus;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]    
    [Tooltip("Gets feedback when exists a red or yellow traffic light")]
    public class HasRedTrafficLight : FsmStateAction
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

        /// <summary>
        /// Clears the inspector fields back to an empty target and event and a single check.
        /// </summary>
        public override void Reset()
        {
            eventTarget = null;
            sendEvent = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // Checking before Finish lets a single-pass use still fire the event.
            CheckTrafficLight();
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            CheckTrafficLight();
        }

        private void CheckTrafficLight()
        {
            if (ObjectUtil.IsNotNull(vehiclePerception))
            {
                if (vehiclePerception.HasTrafficLight)
                {
                    // Only red counts; a yellow light, or any light whose crossing is already
                    // Doing or Finished, sends nothing.
                    if(vehiclePerception.TrafficLightColor == TSTrafficLight.LightType.Red && vehiclePerception.CurrentTrafficLightStatus == IntersectionStatus.Possible)
                    {
                        Fsm.Event(eventTarget, sendEvent);
                    }
                }
            }
        }
    }
}
