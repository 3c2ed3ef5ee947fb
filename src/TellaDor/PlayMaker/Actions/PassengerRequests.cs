/*
 * While its state is active, fires TransitionEvent when the passengers service signals a request
 * for the configured passengerType. passengerEvent picks the notification: StartRequest listens to
 * boarding start, and StopRequest listens to unboard requests. OnEnter and OnExit attach and
 * detach through the same switch. Both return early when the optional service was not injected.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using Zenject;

namespace TellaDor.PlayMaker.Actions {

    [ActionCategory("Passengers")]
    [Tooltip("Passenger Requests from PI events")]
    public class PassengerRequests : FsmStateAction {

        #region InspectorString 

        public FsmEvent TransitionEvent;

        /// <summary>
        /// Changing this while the state is active would make OnExit detach from a different event
        /// than the one OnEnter attached to.
        /// </summary>
        public PassengerEvent passengerEvent = PassengerEvent.StartRequest;

        public PassengerType passengerType = PassengerType.Common;

        #endregion

        [InjectOptional]
        private IPassengersService passengersService;

        #region FSM 

        public override void OnEnter() {

            if (ObjectUtil.IsNull(passengersService)) {
                return;
            }

            switch (passengerEvent) {
                case PassengerEvent.StartRequest:
                    passengersService.OnBoardingStart += OnPassengersRequest;
                    break;
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardPassengersRequest += OnPassengersRequest;
                    break;
            }

        }

        private void OnPassengersRequest(PassengerType passenger) {
            // Notifications for any passenger type other than passengerType are ignored, and
            // nothing fires when TransitionEvent is unassigned.
            if (passenger.Equals(passengerType) && ObjectUtil.IsNotNull(TransitionEvent)) {
                Fsm.Event(TransitionEvent);
            }
        }

        public override void OnExit() {

            if (ObjectUtil.IsNull(passengersService)) {
                return;
            }

            switch (passengerEvent) {
                case PassengerEvent.StartRequest:
                    passengersService.OnBoardingStart -= OnPassengersRequest;
                    break;
                case PassengerEvent.StopRequest:
                    passengersService.OnUnboardPassengersRequest -= OnPassengersRequest;
                    break;
            }


        }

        #endregion

    }
}
