/*
 * Flags revving a running engine in neutral. After Init, each frame combines throttle above 0.05,
 * gear 0, no gear shift in progress and a working engine into one flag. A FilteredSignalEdge
 * filters that flag, and its OnHigh event raises the infraction.
 */
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Components;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class FreeAccelerationInfraction : InfractionMonobehaviour
    {
        private IGearbox gearbox;
        private IVehicleInput input;
        private IEngine engine;
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedFreeAcceleration;

        [Inject]
        private void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;

            // Update reads the components fetched in Init, so it stays off until then.
            enabled = false;
        }

        public override void Init()
        {
            IVehicle vehicle = vehicleService.MainVehicle.Dynamics;
            gearbox = vehicle.GetInteriorComponent<IGearbox>();
            input = vehicle.GetInteriorComponent<IVehicleInput>();
            engine = vehicle.GetInteriorComponent<IEngine>();
            flankedFreeAcceleration = new FilteredSignalEdge(0.1f, 0.1f);

            flankedFreeAcceleration.OnHigh += OnFreeAccelerationDetected;

            enabled = true;
            _initialized = true;
        }

        private void OnFreeAccelerationDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized)
                return;
             
            // The 0.05 cutoff ignores a barely touched pedal. Only a value strictly above it
            // counts.
            var throttle = input.Throttle() > 0.05f;
            var isNeutralGear = gearbox.Gear() == 0;
            // Excluding shifts keeps a momentary gear 0 during a change from counting. Throttle
            // during a shift is the gear-shift acceleration infraction instead.
            var isShifting = gearbox.IsShifting();

            var aggressiveFreeAcceleration = engine.IsWorking() && throttle && isNeutralGear && !isShifting;

            flankedFreeAcceleration.Update(aggressiveFreeAcceleration);
        }
     
        public override bool IsInfringing()
        {
            // False until Init has created the edge.
            return flankedFreeAcceleration != null && flankedFreeAcceleration.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                // Only unsubscribed after Init, because before that the edge is null.
                flankedFreeAcceleration.OnHigh -= OnFreeAccelerationDetected;
            }

            base.Dispose();
        }
    }
}
