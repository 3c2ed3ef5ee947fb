/*
 * Flags pressing the throttle while the gearbox is shifting with the engine running. Init fetches
 * the gearbox, input and engine. Update then feeds the combined flag each frame into a
 * FilteredSignalEdge, whose OnHigh event raises the infraction.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;


namespace TellaDor.Services.Infraction
{
    public class GearShiftAccelerationInfraction : InfractionMonobehaviour
    {
        private IGearbox gearbox;
        private IVehicleInput input;
        private IEngine engine;
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedGearShiftAcceleration;

        [Inject]
        private void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService; 

            // Disabled until Init, because Update dereferences the components Init fetches.
            enabled = false;
        }

        public override void Init()
        {
            IVehicle vehicle = vehicleService.MainVehicle.Dynamics;
            gearbox = vehicle.GetInteriorComponent<IGearbox>();
            input = vehicle.GetInteriorComponent<IVehicleInput>();
            engine = vehicle.GetInteriorComponent<IEngine>();
            // Built with a first argument of 0.05 where the other infractions here use 0.1, so
            // this edge is tuned differently from theirs.
            flankedGearShiftAcceleration = new FilteredSignalEdge(0.05f,0.1f);
            flankedGearShiftAcceleration.OnHigh += OnGearShiftAccelerationDetected;

            enabled = true;
            _initialized = true;
        }

        private void OnGearShiftAccelerationDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized)
                return;

            // Same 0.05 throttle cutoff as free acceleration. The value must be strictly above it.
            var throttle = input.Throttle() > 0.05f;
            var isShifting = gearbox.IsShifting();

            var gearShiftAcceleration = engine.IsWorking() && throttle && isShifting;

            flankedGearShiftAcceleration.Update(gearShiftAcceleration);
        }

        public override bool IsInfringing()
        {
            // Reports false before Init has built the edge.
            return flankedGearShiftAcceleration != null && flankedGearShiftAcceleration.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                // Guarded because the edge is null before Init.
                flankedGearShiftAcceleration.OnHigh -= OnGearShiftAccelerationDetected;
            }

            base.Dispose();
        }
    }
}
