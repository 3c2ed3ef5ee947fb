/*
 * On entering the state, decides once whether the main vehicle lies within the selected bus stop's
 * area. It writes the answer to CorrectBusStopPosition and fires CorrectEvent or IncorrectEvent.
 * Without the optional passengers service, OnEnter returns before doing anything. Otherwise it
 * captures the vehicle's bounds and transform and the selected stop's bounds and transform, then
 * CheckCorrectPosition compares them through BoundsUtils.Contains.
 */
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions {
    [ActionCategory("Passengers")]
    [Tooltip("Checks correct stop position for bus stop")]
    public class CheckStopPosition : FsmStateAction {

        #region InspectorString

        public FsmEvent CorrectEvent;

        public FsmEvent IncorrectEvent;

        public FsmBool CorrectBusStopPosition;

        #endregion

        private IVehicleService vehicleService;
        private Bounds vehicleBounds;

        private IPassengersService passengersService;
        private Bounds busStopBounds;

        private Transform busStopTransform;
        private Transform vehicleTransform;

        #region Injections

        [Inject]
        public void Construct([InjectOptional] IPassengersService pService, IVehicleService vService) {
            this.vehicleService = vService;
            this.passengersService = pService;
        }

        #endregion

        #region FSM

        public override void OnEnter() {
            if (ObjectUtil.IsNull(passengersService)) {
                return;
            }
            // Bounds and transforms are read fresh on each entry, so a stop selected since the
            // previous entry is the one compared.
            vehicleBounds = vehicleService.MainVehicle.Dynamics.VehicleSizeQuery.Bounds;
            vehicleTransform = vehicleService.MainVehicle.Dynamics.VehicleTransform.Transform;

            busStopTransform = passengersService.GetSelectedBusStop().busStopCollider;
            busStopBounds = passengersService.GetSelectedBusStop().busStopBounds;

            CheckCorrectPosition();
        }

        #endregion

        #region CheckStop

        private void CheckCorrectPosition() {
            if (ContainBounds()) {
                CorrectBusStopPosition.Value = true;
                // Each event is fired only when it is assigned, but the bool is written in both
                // branches.
                if (CorrectEvent != null) Fsm.Event(CorrectEvent);
            } else {
                CorrectBusStopPosition.Value = false;
                if (IncorrectEvent != null) Fsm.Event(IncorrectEvent);
            }

        }

        /// <summary>
        /// Uses whatever OnEnter last stored in the four fields; before the first entry they hold
        /// default values.
        /// </summary>
        public bool ContainBounds() {
            return BoundsUtils.Contains(busStopBounds, busStopTransform, vehicleBounds, vehicleTransform);
        }

        #endregion
    }
}
