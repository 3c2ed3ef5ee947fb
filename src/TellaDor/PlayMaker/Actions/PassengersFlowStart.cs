/*
 * While its state is active, fires FlowStartedEvent when boarding or unboarding starts for the
 * configured passengerType. It fires ResetRequestEvent when the passengers service releases all
 * requests. passengerEvent picks boarding start (StartRequest) or unboarding start (StopRequest).
 * OnExit mirrors OnEnter, and both return early when the optional service was not injected.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using Zenject;

namespace TellaDor.PlayMaker.Actions {

    [ActionCategory("Passengers")]
    [Tooltip("Transition if passenger flow started")]
    public class PassengersFlowStart : FsmStateAction {

        public FsmEvent FlowStartedEvent;

        public FsmEvent ResetRequestEvent;

        public PassengerEvent passengerEvent = PassengerEvent.StartRequest;
        public PassengerType passengerType = PassengerType.Common;

        [InjectOptional]
        private IPassengersService passengersService;
        #region FSM 

        public override void OnEnter() {

            if (ObjectUtil.IsNull(passengersService)) {
                return;
            }
            
            switch (passengerEvent) {
                case PassengerEvent.StartRequest:
                    passengersService.OnBoardingStart += OnEventStart;
                    break;
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardingStart += OnEventStart;
                    break;
            }
            // This subscription does not depend on passengerEvent, so both modes can leave the
            // state through ResetRequestEvent.
            passengersService.OnReleaseAllPassengersRequests += OnRemoveRequests;

        }

        private void OnRemoveRequests() {
            if (ObjectUtil.IsNotNull(ResetRequestEvent)) {
                Fsm.Event(ResetRequestEvent);
            }
        }

        /// <summary>
        /// Requires both a matching passenger type and an assigned event; starts for other types
        /// are ignored.
        /// </summary>
        private void OnEventStart(PassengerType passenger) {
            if (passengerType.Equals(passenger) && ObjectUtil.IsNotNull(FlowStartedEvent)) {
                Fsm.Event(FlowStartedEvent);
            }
        }

        public override void OnExit() {

            if (ObjectUtil.IsNull(passengersService)) {
                return;
            }

            switch (passengerEvent) {
                case PassengerEvent.StartRequest:
                     passengersService.OnBoardingStart -= OnEventStart;
                    break;
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardingStart -= OnEventStart;
                    break;
            }
            // Removed together with the typed handler so that no handler outlives the state.
            passengersService.OnReleaseAllPassengersRequests -= OnRemoveRequests;
        }

        #endregion

    }
}
