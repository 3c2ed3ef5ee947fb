/*
 * Flags switching the ignition on while the kickstand is mounted. Init fetches the kickstand and
 * ignition controller and enables Update only if a kickstand exists. Each frame feeds the combined
 * condition into a FilteredSignalEdge, whose OnHigh event raises the infraction.
 */
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class KickstandInfracction : InfractionMonobehaviour
    {
        private IKickstand kickstand;
        private IIgnitionController ignitionController;
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedIgnitionWithKickstand;

        [Inject]
        private void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;

            // Update stays off until Init decides whether this vehicle has a kickstand.
            enabled = false;
        }

        public override void Init()
        {
            kickstand = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IKickstand>();
            ignitionController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IIgnitionController>();
            // A vehicle without a kickstand leaves the component disabled, so Update never reads
            // the null kickstand.
            enabled = kickstand != null;

            flankedIgnitionWithKickstand = new FilteredSignalEdge(0.1f, 0.1f);
            flankedIgnitionWithKickstand.OnHigh += OnIgnitionWithKickstandDetected;

            // Set even when disabled, so IsInfringing and Dispose still work with the edge.
            _initialized = true;
        }

        private void OnIgnitionWithKickstandDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized)
                return;

            // Only the Ignite key state counts. Other key states are never flagged, even with the
            // stand mounted.
            var ignitionWithKickstand = kickstand.IsMounted && ignitionController.KeyStatus == IgnitionState.Ignite;

            flankedIgnitionWithKickstand.Update(ignitionWithKickstand);
        }

        public override bool IsInfringing()
        {
            // False until Init builds the edge, and it stays false while Update is disabled.
            return flankedIgnitionWithKickstand != null && flankedIgnitionWithKickstand.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                // Guarded because the edge exists only after Init.
                flankedIgnitionWithKickstand.OnHigh -= OnIgnitionWithKickstandDetected;
            }
            base.Dispose();
        }
    }
}
