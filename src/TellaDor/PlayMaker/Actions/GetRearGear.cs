/*
 * Sets IsRearGear from the gearbox's current gear, using the gearbox resolved from the main
 * vehicle when it becomes ready. OnEnter reads once and finishes unless everyFrame is set.
 */
using HutongGames.PlayMaker;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Return true if the current enganged gear is rear")]
    public class GetRearGear : FsmStateAction
    {

        IGearbox gearboxController;
        public FsmBool IsRearGear;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(() => gearboxController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>());
        }

        public override void OnEnter()
        {

            base.OnEnter();

            DoGetRearGear();

            if (!everyFrame)
            {
                Finish();
            }

        }

        public override void OnUpdate()
        {
            DoGetRearGear();
        }

        void DoGetRearGear()
        {
            if (gearboxController == null)
            {
                return;
            }
            // Any negative gear number counts as rear: -1 gives true, while 0 and positive numbers
            // give false. Before the gearbox is known, the variable is left unchanged.
            IsRearGear.Value = gearboxController.Gear() < 0;
        }
    }
}
