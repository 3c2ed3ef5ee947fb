/*
 * While its state is active, fires FlowFinishedEvent when boarding or unboarding of the configured
 * passengerType completes. It fires InfractionEvent whenever the main vehicle moves faster than 1
 * km/h. passengerEvent chooses boarding completion (StartRequest) or unboarding completion
 * (StopRequest). The speed check runs on entry and on every update.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions {

    [ActionCategory("Passengers")]
    [Tooltip("Transition if passenger flow finish")]
    public class PassengersFlowEnd : FsmStateAction {

        public FsmEvent FlowFinishedEvent;

        public FsmEvent InfractionEvent;

        public PassengerEvent passengerEvent = PassengerEvent.StartRequest;
        public PassengerType passengerType = PassengerType.Common;

        private IPassengersService passengersService;
        private IVehicleService vehicleService;

        private IVehicle query;

        [Inject] public void PostInject([InjectOptional]IPassengersService pService, IVehicleService vService) {
            this.passengersService = pService;
            this.vehicleService = vService;
        }

        #region FSM

        public override void OnEnter() {

            // Without the passengers service, OnEnter returns before the first speed check, but
            // OnUpdate still checks the speed every frame.
            if (ObjectUtil.IsNull(passengersService)) {
                return;
            }

            switch (passengerEvent) {
                case PassengerEvent.StartRequest:
                    passengersService.OnBoardingCompleted += OnEventEnd;
                    break;
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardingCompleted += OnEventEnd;
                    break;
            }
            IsMoving();
        }

        private void IsMoving() {
            // The comparison is strict: 1.0 km/h does not count, while 1.2 does. The event can be
            // sent again on every frame while the speed stays above the limit and the state stays
            // active.
            if (vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour() > 1.0f && ObjectUtil.IsNotNull(InfractionEvent)) {
                Fsm.Event(InfractionEvent);
            }
        }

        public override void OnUpdate() {
            IsMoving();
        }

        private void OnEventEnd(PassengerType passenger) {
            // Requires both a matching passenger type and an assigned event; other types are
            // ignored.
            if (passengerType.Equals(passenger) && ObjectUtil.IsNotNull(FlowFinishedEvent)) {
                Fsm.Event(FlowFinishedEvent);
            }
        }

        public override void OnExit() {

            if (ObjectUtil.IsNull(passengersService)) {
                return;
            }

            // Mirrors the switch in OnEnter, so passengerEvent must not change while the state is
            // active.
            switch (passengerEvent) {
                case PassengerEvent.StartRequest:
                    passengersService.OnBoardingCompleted -= OnEventEnd;
                    break;
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardingCompleted -= OnEventEnd;
                    break;
            }

        }

        #endregion

    }
}
