/*
 * Writes into an FSM bool whether the main vehicle's gearbox reports gear 0, once on state entry
 * or on every frame when everyFrame is set. The gearbox is fetched when the vehicle service
 * signals that the vehicle is ready, and until then the bool keeps its previous value.
 */
using HutongGames.PlayMaker;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Return true if the current enganged gear is neutral")]
    public class IsNeutralGearActive : FsmStateAction
    {
        private IGearbox gearboxController;
        public FsmBool NeutralGear;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(() =>
            {
                gearboxController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
            });
        }

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;
        

        public override void OnEnter()
        {
            base.OnEnter();

            DoGetNeutralGear();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetNeutralGear();
        }

        private void DoGetNeutralGear()
        {
            if (gearboxController == null)
            {
                return;
            }
            // Gear 0 is taken as neutral, and every other value gives false.
            NeutralGear.Value = gearboxController.Gear() == 0;
        }
    }
}
