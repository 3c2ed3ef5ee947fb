/*
 * When the state is entered, sends one of three FSM events to the chosen event target, picked by
 * the user vehicle type in the vehicle service's HUD configuration. If the service is not ready
 * yet, the choice is left to the service's vehicle-ready callback.
 */
using HutongGames.PlayMaker;
using TellaDor.Services.Infraction;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Fork according to the type of User Vehicle")]
    public class SwitchVehicleType : FsmStateAction
    {
        private IVehicleService _vehicleService;
        private UserVehicleType _vehicleType;

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("The event to send when it is a light vehicle.")]
        public FsmEvent sendEventLightVehicle;

        [Tooltip("The event to send when it is a medium vehicle.")]
        public FsmEvent sendEventMediumVehicle;

        [Tooltip("The event to send when it is a heavy vehicle.")]
        public FsmEvent sendEventHeavyVehicle;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            if (_vehicleService.IsServiceReady)
            {
                GetUserVehicleType();
            }
            else
            {
                _vehicleService.SubscribeVehicleReady(GetUserVehicleType);
            }
        }

        void GetUserVehicleType()
        {
            // The type is read fresh on each call and is kept in _vehicleType only for the switch
            // below.
            _vehicleType = _vehicleService.StaticInfo.HudConfigurationParameters.UserVehicleType;

            switch (_vehicleType)
            {
                case UserVehicleType.Light:
                    Fsm.Event(eventTarget, sendEventLightVehicle);
                    break;

                case UserVehicleType.Medium:
                    Fsm.Event(eventTarget, sendEventMediumVehicle);
                    break;

                case UserVehicleType.Heavy:
                    Fsm.Event(eventTarget, sendEventHeavyVehicle);
                    break;

                // Any type other than the three listed falls back to the light-vehicle event.
                // Example: Medium sends sendEventMediumVehicle, and an unlisted value sends
                // sendEventLightVehicle.
                default:
                    Fsm.Event(eventTarget, sendEventLightVehicle);
                    break;
            }
        }
    } 

}
