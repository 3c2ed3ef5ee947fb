/*
 * Raises an infraction when the main vehicle, moving at or above minSpeed, has a bike-tagged
 * entity closer than the allowed distance. Half the vehicle width, read once the vehicle is ready,
 * is passed to the perception query together with entityOffset and the P_Traffic layer.
 * _reportedAvailable limits the event to once per close approach. It re-arms on state entry, below
 * minimum speed, or when no cyclist is close.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Perception;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [Tooltip("Gets feedback when the user's vehicle does not respect the safety distance with cyclists")]
    [ActionCategory("Infractions")]
    public class CheckRespectCyclist : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;

        [Tooltip("Minimum speed to check.")]
        public FsmFloat minSpeed;

        [Tooltip("Minimum distance allowed between user vehicle and cyclist.")]
        public FsmFloat distance;

        [Tooltip("Distance from the center of the entity to the edge of its collider.")]
        public FsmFloat entityOffset;

        [Tooltip("The event to send when there is a infraction.")]
        [RequiredField]
        public FsmEvent sendInfractionEvent;

        private IVehiclePerceptionController _vehiclePerception;
        private IVehicleService _vehicleService;
        private bool _reportedAvailable;
        private float _offset;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            _vehicleService.SubscribeVehicleReady(onServiceReady);
            _reportedAvailable = true;
        }
        
        void onServiceReady()
        {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            // Example: a width of 2.4 gives an offset of 1.2.
            _offset = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleSizeQuery>().Width / 2f;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Re-entering the state allows a new report even if the previous one was never
            // re-armed.
            _reportedAvailable = true;
        }

        public override void OnUpdate()
        {
            // The comparison is inclusive, so a speed equal to minSpeed is still checked; dropping
            // below it re-arms the report.
            if (!MinimumSpeedToCheck())
            {
                _reportedAvailable = true;
                return;
            }

            CheckTypeOfPerceivedEntityAndDistance();
        }

        void CheckTypeOfPerceivedEntityAndDistance()
        {
            if (_vehiclePerception.HasEntitiesOfTypesInLowerDistanceInLayer(new List<Tags>() {Tags.Bike}, 
                   distance.Value, _offset, entityOffset.Value, "P_Traffic"))
            {
                if (_reportedAvailable)
                {
                    Fsm.Event(eventTarget, sendInfractionEvent);
                    _reportedAvailable = false;
                }
            }
            else
            {
                // The cyclist is out of range, so the next approach can be reported again.
                _reportedAvailable = true;
            }
        }

        bool MinimumSpeedToCheck()
        {
            return vehicleSpeed.Value >= minSpeed.Value;
        }
    }
}
