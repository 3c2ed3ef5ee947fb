/*
 * Copies the working flag of the main vehicle's engine into an FSM bool on state entry and, with
 * everyFrame set, on every update. The engine is looked up when the vehicle service reports the
 * vehicle ready. Until the engine is found and the service is ready, the bool is left unchanged.
 */
using HutongGames.PlayMaker;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("is the motor working")]
    public class IsWorkingMotor : FsmStateAction
    {
        private IVehicleService vehicleService;
        private IEngine engine;

        public FsmBool IsWorking;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(() =>
            {
                engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            });
        }

        public override void OnEnter()
        {
            Working();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            Working();
        }

        private void Working()
        {
            if (ObjectUtil.IsNotNull(engine) && vehicleService.IsServiceReady)
            {
                // Read fresh on each call; no value is kept between frames.
                IsWorking.Value = engine.IsWorking();
            }
        }
    }

}
