/*
 * While its state is active, fires ExitBusStopEvent when the main vehicle's perception controller
 * reports that the stop held in BusStopSelected is no longer detected. The controller is taken
 * from the vehicle service on the first entry and cached. OnEnter attaches the handler and OnExit
 * removes it.
 */
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using Perception;
using TellaDor.Services.Passengers;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions {
    [ActionCategory("Passengers")]
    [Tooltip("Transition if the bus gets out of the bus stop")]
    public class ExitBusStop : FsmStateAction {

        #region InspectorString

        public FsmEvent ExitBusStopEvent;

        #endregion

        private IVehicleService vehicleService;
        private IVehiclePerceptionController vehiclePerception;

        public FsmObject BusStopSelected;

        [Inject]
        public void Inject(IVehicleService vService) {
            vehicleService = vService;
        }

        #region FSM

        public override void OnEnter() {
            if (ObjectUtil.IsNull(vehiclePerception)) {
                vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            }
            vehiclePerception.OnBusStopMissing += OnBusStopExit;
        }

        private void OnBusStopExit(BusStopPassengersDescriptor busStop) {
            // Without a selected-stop variable or an event to fire, the notification is ignored.
            if (ObjectUtil.IsNull(BusStopSelected) || ObjectUtil.IsNull(ExitBusStopEvent)) {
                return;
            }
            // Compares object references, so notifications about stops other than the selected one
            // do not transition.
            if (BusStopSelected.Value == busStop) {
                Fsm.Event(ExitBusStopEvent);
            }

        }

        public override void OnExit() {
            vehiclePerception.OnBusStopMissing -= OnBusStopExit;
        }

        #endregion
    }
}
