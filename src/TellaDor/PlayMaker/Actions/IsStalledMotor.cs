/*
 * Detects the moment the main vehicle's engine stalls while in gear and writes the result to an
 * FSM bool on entry, and on every frame when everyFrame is set. Components are cached when the
 * vehicle becomes ready. enginewasworking carries the engine's working state from one check to the
 * next, so a stall is reported only right after a check that saw the engine working.
 */
using HutongGames.PlayMaker;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Get if the motor have been stalled for any reason")]
    public class IsStalledMotor : FsmStateAction
    {
        private IVehicleService vehicleService;
        private IVehicle vehicle;
        private IVehicleInput vehicleInput;
        private IGearbox gearboxController;
        private IEngine engineController;

        public FsmBool IsStalled;
        private bool enginewasworking;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            vehicle = vehicleService.MainVehicle.Dynamics;
            vehicleInput = vehicle.GetInteriorComponent<IVehicleInput>();
            gearboxController = vehicle.GetInteriorComponent<IGearbox>();
            engineController = vehicle.GetInteriorComponent<IEngine>();
        }

        public override void OnEnter()
        {
            // Resetting here makes the first check after entering always write false, whatever the
            // engine state is.
            enginewasworking = false;
            DoGetStalled();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetStalled();
        }

        private void DoGetStalled()
        {            
            if (ObjectUtil.IsNotNull(vehicle) && vehicleService.IsServiceReady)
            {
                if (enginewasworking)
                {
                    // Example: the previous check saw the engine working, IsStalled is now true,
                    // the key state is 2 and the gear is 3, so the result is true; a key state of
                    // 1 or gear 0 gives false.
                    IsStalled.Value = engineController.IsStalled() && vehicleInput.KeyState() != 1 && gearboxController.Gear() != 0;
                }
                else
                {
                    IsStalled.Value = false;
                }

                enginewasworking = engineController.IsWorking();
            }
        }
    }
}
