/*
 * Copies the engine's current Rpm() into CurrentRPM, with the engine resolved from the main
 * vehicle once it is ready. OnEnter reads once, only if the engine is known, and finishes unless
 * everyFrame is set. OnUpdate repeats the guarded read.
 */
using HutongGames.PlayMaker;
using TellaDor;
using TellaDor.Log;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets rpm data from vehicle's engine and store it in a Float Variable")]
    public class GetRPMDynamicInfo : FsmStateAction
    {

        IVehicleService _vehicleService;
        IEngine _query;
        public FsmFloat CurrentRPM;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            _vehicleService.SubscribeVehicleReady(() => _query = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>());
        }

        public override void OnEnter()
        {
            if (_query != null)
            {
                DoGetRPMInfo();
            }

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetRPMInfo();
        }

        void DoGetRPMInfo()
        {
            // Until the engine is resolved, CurrentRPM keeps its prior value instead of being set
            // to 0.
            if (_query != null)
            {
                CurrentRPM.Value = _query.Rpm();
            }
        }

    }
}
