/*
 * Reports into an FSM bool whether the main vehicle's retarder control is engaged, once on entry
 * or on every frame when everyFrame is set. OnVehicleReady caches the vehicle and its input
 * component once the service reports the vehicle ready. The check writes nothing until the service
 * is ready and the vehicle is cached.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Check if the retarder of the vehicle is active")]
    public class IsRetarderActive : FsmStateAction
    {
        private IVehicleService vehicleService;
        private IVehicle query;
        private IVehicleInput vehicleInput;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            query = vehicleService.MainVehicle.Dynamics;
            vehicleInput = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
        }

        public FsmBool retarderActive;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        public override void OnEnter()
        {
            base.OnEnter();

            DoGetRetarder();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetRetarder();
        }

        private void DoGetRetarder()
        {
            if (vehicleService.IsServiceReady && ObjectUtil.IsNotNull(query))
            {
                // Any non-zero retarder position counts as active; only exactly 0 reads as off.
                retarderActive.Value = vehicleInput.RetarderPosition() != 0;
            }
        }
    }
}
