/*
 * Fires the Transition event when the main vehicle's breakdown controller raises OnBrokendown
 * while this state is active. The handler is attached on entry and detached on exit, and
 * eventasigned records whether it is attached so neither step repeats.
 */
using HutongGames.PlayMaker;
using Zenject;
using VehicleDynamics;
using VehicleDynamics.Breakdown;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Send an event if the vehicle suffers a BreakDown")]
    public class OnBreakDown : FsmStateAction
    {
        public FsmEvent Transition;
        private bool eventasigned;

        private IVehicleService vehicleService;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }
        public override void OnEnter()
        {
            // If the vehicle or its breakdown controller does not exist yet at entry, nothing is
            // attached, and breakdowns during this visit to the state produce no event.
            if (ObjectUtil.IsNotNull(vehicleService) &&
                 ObjectUtil.IsNotNull(vehicleService.MainVehicle) &&
                 ObjectUtil.IsNotNull(vehicleService.MainVehicle.BreakdownController) &&
                 !eventasigned)
            {
                vehicleService.MainVehicle.BreakdownController.OnBrokendown += ActiveEvent;
                eventasigned = true;
            }
        }

        public override void OnExit()
        {
            if (ObjectUtil.IsNotNull(vehicleService) &&
               ObjectUtil.IsNotNull(vehicleService.MainVehicle) &&
               ObjectUtil.IsNotNull(vehicleService.MainVehicle.BreakdownController) &&
               eventasigned)
            {
                vehicleService.MainVehicle.BreakdownController.OnBrokendown -= ActiveEvent;
                eventasigned = false;
            }
        }

        private void ActiveEvent(Breakdown breakdown)
        {
            // With Transition unset, a breakdown does nothing.
            if (ObjectUtil.IsNotNull(Transition))
            {
                Fsm.Event(Transition);
            }
        }
    }
}
