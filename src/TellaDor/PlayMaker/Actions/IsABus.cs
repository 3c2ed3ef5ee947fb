/*
 * Sets IsBus from the vehicle service's static info, once on entry or every frame when everyFrame
 * is set.
 */
using HutongGames.PlayMaker;
using TellaDor;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Check if truck-bus-minibus doors are open or not")]
    public class IsABus : FsmStateAction
    {
        VehicleDynamics.IVehicleService vehicleService;
        public FsmBool IsBus;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }

        public override void OnEnter()
        {

            base.OnEnter();
            DoGetIsABus();

            if (!everyFrame)
            {
                Finish();
            }

        }

        public override void OnUpdate()
        {
            DoGetIsABus();
        }

        void DoGetIsABus()
        {
            // Skipped while the service is missing or not ready, leaving IsBus as before. Once
            // ready, the answer comes from StaticInfo rather than from the live vehicle.
            if (ObjectUtil.IsNotNull(vehicleService) && vehicleService.IsServiceReady)
            {
                IsBus.Value = vehicleService.StaticInfo.IsBus();
            }
        }

    }
}
