/*
 * Reports whether the gearbox is in automatic mode. The gearbox is resolved by OnServiceReady when
 * the vehicle becomes ready. OnEnter reuses OnUpdate for the read and then finishes unless
 * everyFrame is set.
 */
using HutongGames.PlayMaker;
using TellaDor;
using TellaDor.Log;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions {
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets if gearbox is in auto mode and stores it in a bool Variable")]
    public class IsAutomaticGearboxAction : FsmStateAction
    {

        IGearbox _gearboxController;
        public FsmBool IsAutomaticGearbox;

        IVehicleService _vehicleService;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            _vehicleService.SubscribeVehicleReady(OnServiceReady);
        }

        private void OnServiceReady()
        {
            _gearboxController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
        }

        public override void OnEnter()
        {
            OnUpdate();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            // The read is gated on the vehicle service's ready flag, and while that flag is false
            // IsAutomaticGearbox keeps its prior value.
            if (!_vehicleService.IsServiceReady) return;

            GetGearBoxInfo();
        }


        void GetGearBoxInfo()
        {
            IsAutomaticGearbox.Value = _gearboxController.IsAutomatic();
        }


    }
}
