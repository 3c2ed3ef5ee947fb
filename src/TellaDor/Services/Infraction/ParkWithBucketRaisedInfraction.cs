/*
 * Flags parking with the dump bucket raised. Init fetches the input, dumper and rigidbody. Each
 * frame counts the handbrake only at 1 m/s or less and requires a dump position of at least 0.05.
 * A FilteredSignalEdge filters the combined flag, and its OnHigh event raises the infraction.
 */
using VehicleDynamics;
using Zenject;


namespace TellaDor.Services.Infraction
{
    public class ParkWithBucketRaisedInfraction : InfractionMonobehaviour
    {
        private IVehicle vehicle;
        private IVehicleInput input;
        private IDumper dumper;
        private IVehicleRigidbody vehicleRB;
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedParkWithBucketRaised;

        [Inject]
        private void Inject(IVehicleService vehicleService)
        {
            // Update is held off until Init has fetched the input, dumper and rigidbody.
            enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            vehicle = vehicleService.MainVehicle.Dynamics;
            input = vehicle.GetInteriorComponent<IVehicleInput>();
            dumper = vehicle.GetInteriorComponent<IDumper>();
            vehicleRB = vehicle.VehicleRigidbody;
            
            // Enabling before the edge exists is harmless here, because Update also waits for
            // _initialized, which is set after the edge is built.
            enabled = true;
            flankedParkWithBucketRaised =new FilteredSignalEdge(0.1f, 0.1f);
            flankedParkWithBucketRaised.OnHigh += OnParkWithBucketRaisedDetected;
            _initialized = true;
        }

        private void OnParkWithBucketRaisedDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized)
                return;

            var overSpeed = vehicleRB.SpeedInMeterPerSecond() > 1f;
            // A handbrake at speed does not count as parked. For example, 0.5 m/s with the
            // handbrake on counts, while 1.5 m/s does not.
            var handbrake = input.IsHandbrake() && !overSpeed;
            // Inclusive: a dump position of exactly 0.05 already counts as raised.
            var parkedWithBucketRaised = dumper.DumpPosition >= 0.05f && handbrake;
            
            flankedParkWithBucketRaised.Update(parkedWithBucketRaised);
        }

        public override bool IsInfringing()
        {
            // False before Init builds the edge.
            return flankedParkWithBucketRaised != null && flankedParkWithBucketRaised.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                // Guarded because the edge is null before Init.
                flankedParkWithBucketRaised.OnHigh -= OnParkWithBucketRaisedDetected;
            }
            base.Dispose();
        }
    }
}
