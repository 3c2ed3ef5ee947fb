/*
 * While its state is active, listens to the main vehicle's perception controller. When the bus
 * enters a bus stop, it stores that stop in BusStopSelected and fires EnterBusStopEvent. The
 * controller is fetched from the vehicle service on the first entry and cached for later ones.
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
    [Tooltip("Transition if the bus get in a bus stop")]
    public class EnterBusStop : FsmStateAction {

        private IVehicleService vehicleService;
        private IVehiclePerceptionController vehiclePerception;

        #region InspectorString

        public FsmEvent EnterBusStopEvent;

        public FsmObject BusStopSelected;

        #endregion

        [Inject] public void Inject(IVehicleService vService) {
            this.vehicleService = vService;
        }

        #region FSM

        public override void OnEnter() {
            if (ObjectUtil.IsNull(vehiclePerception)) {
                vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            }
            // Attached on every entry and removed in OnExit, so each entry holds exactly one
            // subscription.
            vehiclePerception.OnBusStopEnter += OnBusStopEnter;
        }

        public override void OnExit() {
            vehiclePerception.OnBusStopEnter -= OnBusStopEnter;
        }

        #endregion

        private void OnBusStopEnter(BusStopPassengersDescriptor busStop) {
            // The stop is stored only when the event is assigned; otherwise BusStopSelected keeps
            // its previous value.
            if (ObjectUtil.IsNotNull(EnterBusStopEvent)) {
                BusStopSelected.Value = busStop;
                Fsm.Event(EnterBusStopEvent);
            }
        }
    }
}
