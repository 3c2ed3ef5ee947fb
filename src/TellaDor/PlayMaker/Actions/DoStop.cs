/*
 * Judges a stop-sign approach: the vehicle must come within tolerance of zero speed before the
 * crossing is in progress, otherwise the infraction event is sent. OnEnter clears the stop flag
 * and checks once, then finishes unless everyFrame is set; OnUpdate repeats the check. Until the
 * vehicle-ready callback supplies perception, or while no stop is perceived, the continue event is
 * sent.
 */
using DevelopmentToolkit.Utils;
using HutongGames.PlayMaker;
using Perception;
using Perception.Stimulus;
using UnityEngine;
using Zenject;
using static Perception.Stimulus.PrioritySignalStimulus;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]    
    [Tooltip("Gets feedback when exists a stop")]
    public class DoStop : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("The event to send when exists infraction.")]
        [RequiredField]
        public FsmEvent sendInfractionEvent;

        [Tooltip("The event to send when there is a correct stop.")]
        [RequiredField]
        public FsmEvent sendContinueEvent;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Tooltip("Current vehicle speed.")]
        [RequiredField]
        public FsmFloat speed;

        [Tooltip("Tolerance for the Equal to 0 (speed in m/s).")]
        public float tolerance = 0.27f; //Equivale a 1 km/h

        /// <summary>
        /// Latched true once speed falls within tolerance and not cleared until the next OnEnter.
        /// </summary>
        private bool stopSuccess;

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
            // Assigns -1 through FsmFloat's implicit conversion from float.
            speed = -1;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            stopSuccess = false;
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
            if (ObjectUtil.IsNull(vehiclePerception) || !vehiclePerception.HasStop)
            {
                Fsm.Event(eventTarget, sendContinueEvent);
                return;
            }
            // The absolute value lets a small reverse speed count: -0.2 m/s gives 0.2, which is
            // within 0.27.
            if(Mathf.Abs(speed.Value) <= tolerance)
            {
                stopSuccess = true;
            }
            // While the crossing is in progress, continue if the vehicle stopped on any earlier
            // check; otherwise each such check sends an infraction.
            if (vehiclePerception.CurrentStopStatus == IntersectionStatus.Doing)
            {
                if (stopSuccess)
                {
                    Fsm.Event(eventTarget, sendContinueEvent);
                    return;
                }
                Fsm.Event(eventTarget, sendInfractionEvent);
            }
            // A finished crossing lets the state continue whether or not a stop happened.
            if (vehiclePerception.CurrentStopStatus == IntersectionStatus.Finished) 
            {
                Fsm.Event(eventTarget, sendContinueEvent);
            }
        }
    }
}
