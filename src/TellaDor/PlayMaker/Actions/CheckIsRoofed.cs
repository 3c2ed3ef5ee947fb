/*
 * On entering its state, sends one of two events depending on whether the vehicle's perception
 * reports it is under a roof. The perception controller is cached when the vehicle-ready callback
 * fires after injection.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Configuration;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;


namespace TellaDor.PlayMaker.Actions {
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when user vehicle is under roof.")]
    public class CheckIsRoofed : FsmStateAction {
        [RequiredField]
		[Tooltip("The event to send when user vehicle is on the bridge.")]
        public FsmEvent UnderRoofEvent;
        /// <summary>
        /// Optional; when it is unset and the vehicle is not roofed, the action sends nothing.
        /// </summary>
        public FsmEvent NoRoofEvent;
        private IVehicleService _vehicleService;

        private IVehiclePerceptionController _vehiclePerception;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            _vehicleService.SubscribeVehicleReady(OnServiceReady);
        }

        void OnServiceReady() {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
        }

        public override void OnEnter() {
            base.OnEnter();
            // Evaluated once per state entry, not every frame.
            if (IsRoofed())
                Fsm.Event(UnderRoofEvent);
            else if (NoRoofEvent != null)
            {
                Fsm.Event(NoRoofEvent);
            }    
        }

        private bool IsRoofed() {
            // Before the vehicle is ready the perception reference is null, so the vehicle is
            // treated as not roofed.
            return _vehiclePerception != null && _vehiclePerception.IsRoofed;
        }
    }
}
