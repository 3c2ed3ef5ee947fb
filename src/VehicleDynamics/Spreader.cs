/*
 * Spreader that gets the vehicle service through Zenject and keeps a flag that is true between the
 * service's start-spawn and completed-spawn events.
 */
using Zenject;

namespace VehicleDynamics
{
    public class Spreader : SpreaderBase
    {
        private bool _spawning = false;

        [Inject]
        private void ResolveInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            _vehicleService.OnStartSpawn += HandleOnStartSpawn;
            _vehicleService.OnCompletedSpawn += HandleOnCompletedSpawn;
        }

        private void HandleOnStartSpawn()
        {
            _spawning = true;
        }

        protected override void HandleOnCompletedSpawn()
        {
            // The base handler attaches the joint first, and the flag is cleared only afterwards.
            base.HandleOnCompletedSpawn();
            _spawning = false;
        }
    }
}
