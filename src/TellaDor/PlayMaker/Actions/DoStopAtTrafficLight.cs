/*
 * Judges behaviour at a traffic light. A stop made while the crossing is still possible, followed
 * by entering on a non-red light, leads to the continue event; entering otherwise sends the
 * infraction event. Each check first sends continue when the light is green or yellow and then
 * runs the stop logic. OnEnter clears the stop flag and finishes after one pass unless everyFrame
 * is set. With checkRailway, infractions are sent only where a railway is perceived.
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
    [ActionCategory("Traffic Infractions"), Tooltip("Gets feedback to do stop at a traffic light")]
    public class DoStopAtTrafficLight : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("The event to send when exists infraction.")]
        [RequiredField]
        public FsmEvent sendInfractionEvent;

        [Tooltip("The event to send when there is a correct stop at a traffic light.")]
        [RequiredField]
        public FsmEvent sendContinueEvent;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [RequiredField]
        [Tooltip("Current vehicle speed.")]
        public FsmFloat speed;
        
        [Tooltip("Tolerance for the Equal to 0 (speed in m/s).")]
        public float tolerance = 0.27f; //Equivale a 1 km/h

        [Tooltip("Check for railway.")]
        public bool checkRailway;

        /// <summary>
        /// Latched when speed is within tolerance during the Possible phase; cleared only in
        /// OnEnter.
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
            // Restores editor defaults; speed -1 is assigned through FsmFloat's implicit
            // conversion.
            eventTarget = null;
            sendInfractionEvent = null;
            sendContinueEvent = null;
            everyFrame = false;
            speed = -1;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            stopSuccess = false;
            CheckGreenTrafficLight();
            CheckStop();
            if (! everyFrame)
            {
                Finish();
            }
        }

        private void CheckGreenTrafficLight()
        {
            if (ObjectUtil.IsNotNull(vehiclePerception) && vehiclePerception.HasTrafficLight)
            {
                // Yellow is treated like green here, so either one sends continue regardless of
                // speed.
                if (vehiclePerception.TrafficLightColor == TSTrafficLight.LightType.Green || vehiclePerception.TrafficLightColor == TSTrafficLight.LightType.Yellow)
                {
                    Fsm.Event(eventTarget, sendContinueEvent);
                }
            }
        }

        public override void OnUpdate()
        {
            CheckGreenTrafficLight();
            CheckStop();
        }

        private void CheckStop()
        {
            // No perception yet, or no light ahead, leaves nothing to judge, so the state
            // continues.
            if (ObjectUtil.IsNull(vehiclePerception) || !vehiclePerception.HasTrafficLight)
            {
                Fsm.Event(eventTarget, sendContinueEvent);
                return;
            }
            // Only the approach phase records a stop; stopping after the crossing has begun does
            // not count.
            if (vehiclePerception.CurrentTrafficLightStatus == IntersectionStatus.Possible)
            {
                if (Mathf.Abs(speed.Value) <= tolerance)
                {
                    stopSuccess = true;
                }
            }
            else if (vehiclePerception.CurrentTrafficLightStatus == IntersectionStatus.Doing)
            {
                // A red light during the crossing is an infraction even after an earlier stop.
                if (vehiclePerception.TrafficLightColor != TSTrafficLight.LightType.Red && stopSuccess)
                {
                    Fsm.Event(eventTarget, sendContinueEvent);
                    return;
                }
                // With checkRailway set and no railway perceived, this branch sends neither event,
                // so the decision waits for a later check.
                if (checkRailway)
                {
                    if (vehiclePerception.HasRailway)
                    {
                        Fsm.Event(eventTarget, sendInfractionEvent);
                    }
                }
                else
                {
                    Fsm.Event(eventTarget, sendInfractionEvent);
                }
            }
        }
    }
}
