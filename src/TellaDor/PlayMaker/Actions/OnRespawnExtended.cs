/*
 * Forwards the vehicle service's spawn-start and spawn-completed notifications to two FSM events
 * while the state is active. Handlers are attached on entry and detached on exit with no guard
 * flag, so each entry must be matched by an exit to keep a single attachment.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Send an event if the vehicle is respawned. Full mechanism")]
    public class OnRespawnExtended : FsmStateAction
    {
        public FsmEvent OnStartSpawnEvent;
        public FsmEvent OnCompletedSpawnEvent;

        private VehicleDynamics.IVehicleService _vehicleService;

        [Inject]
        public void Construct(VehicleDynamics.IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
        }

        public override void OnEnter()
        {
            _vehicleService.OnStartSpawn += HandleOnStartSpawn;
            _vehicleService.OnCompletedSpawn += HandleOnCompletedSpawn;
        }

        public override void OnExit()
        {
            _vehicleService.OnStartSpawn -= HandleOnStartSpawn;
            _vehicleService.OnCompletedSpawn -= HandleOnCompletedSpawn;
        }

        private void HandleOnStartSpawn()
        {
            // Either event may be left unset, and its notification is then ignored.
            if (OnStartSpawnEvent != null)
            {
                Fsm.Event(OnStartSpawnEvent);
            }
        }
        private void HandleOnCompletedSpawn()
        {
            if (OnCompletedSpawnEvent != null)
            {
                Fsm.Event(OnCompletedSpawnEvent);
            }
        }
    } 

}
