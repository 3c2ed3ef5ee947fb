/*
 * Sets EngineWorking from the engine's IsWorking(), using the engine resolved once the vehicle is
 * ready, either once or each frame with everyFrame.
 */
using HutongGames.PlayMaker;
using TellaDor;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions {
    [ActionCategory("User Vehicle")]
    [Tooltip("Get if the Engine is Working or Not")]
    public class IsEngineWorking : FsmStateAction
    {
        public FsmBool EngineWorking;
        IEngine engine;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(() => engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>());
        }


        public override void OnEnter()
        {

            base.OnEnter();
            DoGetWorking();

            if (!everyFrame)
            {
                Finish();
            }

        }

        public override void OnUpdate()
        {
            DoGetWorking();
        }

        private void DoGetWorking()
        {
            // The && short-circuits, so IsWorking is never called on a null engine and the result
            // stays false until the engine is resolved.
            EngineWorking.Value = (engine != null) && engine.IsWorking();
        }

    }

}
