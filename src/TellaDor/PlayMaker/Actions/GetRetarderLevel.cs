/*
 * Writes the integer retarder level from the vehicle brakes component into RetarderLevel.
 * OnServiceReady, subscribed to the vehicle-ready event in PostInject, resolves that component.
 * OnEnter reads once and finishes unless everyFrame is set, and OnUpdate then reads every frame.
 */
using HutongGames.PlayMaker;
using Zenject;
using VehicleDynamics;
using TellaDor;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets retarder level and store it in a Float Variable")]
    public class GetRetarderLevel : FsmStateAction
    {

        public FsmInt RetarderLevel;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        private IVehicleService _vehicleService;
        private IVehicleBrakes _vehicleBrakes;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            _vehicleService.SubscribeVehicleReady(OnServiceReady);
        }

        private void OnServiceReady()
        {
            _vehicleBrakes = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleBrakes>();
        }


        public override void OnEnter()
        {
            base.OnEnter();
            DoGetRetarderLevel();

            if (!everyFrame)
            {
                Finish();
            }

        }

        public override void OnUpdate()
        {
            DoGetRetarderLevel();
        }

        void DoGetRetarderLevel()
        {
            // Before the brakes are resolved the read is skipped, and RetarderLevel keeps its old
            // value.
            if (_vehicleBrakes == null)
            {
                return;
            }
            RetarderLevel.Value = _vehicleBrakes.RetarderLevel();
        }

    }

}
