/*
 * Sets BrokenDown to whether any breakdown reported by the main vehicle's breakdown controller is
 * active. The controller is captured when the vehicle becomes ready. OnEnter checks once and
 * finishes unless everyFrame is set.
 */
using HutongGames.PlayMaker;
using System.Linq;
using TellaDor;
using VehicleDynamics.Breakdown;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Get if the vehicle is under a breakdown")]
    public class IsBrokenDown : FsmStateAction
    {
        public FsmBool BrokenDown;
        IBreakdownController BreakdownController;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(() => BreakdownController = vehicleService.MainVehicle.BreakdownController);
        }


        public override void OnEnter()
        {

            base.OnEnter();
            DoGetBreakDown();

            if (!everyFrame)
            {
                Finish();
            }

        }

        public override void OnUpdate()
        {
            DoGetBreakDown();
        }

        private void DoGetBreakDown()
        {
            // Any() returns false for an empty breakdown list, and a missing controller also gives
            // false.
            BrokenDown.Value = (BreakdownController != null) ? BreakdownController.GetBrokendowns().Any(bd => bd.IsBrokenDown) : false;
        }
    }
}
