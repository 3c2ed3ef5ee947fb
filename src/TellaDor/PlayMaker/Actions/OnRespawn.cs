/*
 * Fires the Transition event each time the vehicle service reports a completed spawn while the
 * state is active. The handler is attached on entry and removed on exit, and eventasigned stops
 * either step from happening twice.
 */
using HutongGames.PlayMaker;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Send an event if the vehicle is respawned")]
    public class OnRespawn : FsmStateAction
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
            if (ObjectUtil.IsNotNull(vehicleService) && !eventasigned)
            {
                vehicleService.OnCompletedSpawn += ActiveEvent;
                eventasigned = true;
            }
        }

        public override void OnExit()
        {
            if (ObjectUtil.IsNotNull(vehicleService) && eventasigned)
            {
                vehicleService.OnCompletedSpawn -= ActiveEvent;
                eventasigned = false;
            }
        }

        private void ActiveEvent()
        {
            // Without a Transition or an owning FSM, the spawn is ignored.
            if (ObjectUtil.IsNotNull(Transition) && ObjectUtil.IsNotNull(Fsm))
            {
                Fsm.Event(Transition);
            }
        }
    } 
}
