/*
 * Flags coasting with the engine running and the gearbox in gear 0 above a set speed. Init fetches
 * the vehicle, gearbox and engine. Each frame feeds the combined condition into a
 * FilteredSignalEdge, whose OnHigh event raises the infraction.
 */
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class NeutralGearDrivingInfraction : InfractionMonobehaviour
    {
        /// <summary>
        /// Speed must be strictly above this value. It defaults to 0 unless set on the component.
        /// </summary>
        public float SpeedInMetersPerSec;

        private IGearbox gearbox;
        private IVehicle vehicle;
        private IEngine engine;
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedNeutralGearDriving;


        [Inject]
        private void Inject(IVehicleService vehicleService)
        {
            // Update stays off until Init has filled in the vehicle and its components.
            enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            vehicle = vehicleService.MainVehicle.Dynamics;
            gearbox = vehicle.GetInteriorComponent<IGearbox>();
            engine = vehicle.GetInteriorComponent<IEngine>();
            // Built with arguments of 1 where most edges here use 0.1, so this edge is tuned
            // differently from theirs.
            flankedNeutralGearDriving = new FilteredSignalEdge(1f, 1f);

            flankedNeutralGearDriving.OnHigh += OnNeutralGearDrivingDetected;
            enabled = true;
            _initialized = true;
        }

        private void OnNeutralGearDrivingDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized)
                return;

            // Example: with a setting of 2, a speed of 3 m/s in gear 0 with the engine working
            // raises the flag, and a speed of exactly 2 does not.
            var overSpeed = vehicle.VehicleRigidbody.SpeedInMeterPerSecond() > SpeedInMetersPerSec;
            var neutralGear = gearbox.Gear() == 0;

            var neutralGearDriving = engine.IsWorking() && overSpeed && neutralGear;

            flankedNeutralGearDriving.Update(neutralGearDriving);
        }

        public override bool IsInfringing()
        {
            // False until Init builds the edge.
            return flankedNeutralGearDriving != null && flankedNeutralGearDriving.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                // Only valid after Init, when the edge exists.
                flankedNeutralGearDriving.OnHigh -= OnNeutralGearDrivingDetected;
            }
            base.Dispose();
        }
    }
}
