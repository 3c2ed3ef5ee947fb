/*
 * Flags pitch or roll reaching 50 in either direction. Init takes the vehicle's inclinometer, and
 * each frame tests both axes against the symmetric bound. A FilteredSignalEdge filters the result,
 * and its OnHigh event raises the infraction.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;


namespace TellaDor.Services.Infraction
{
    public class InclinationInfraction : InfractionMonobehaviour
    {
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedInclination;
        private IInclinometer inclinometer;

        [Inject]
        private void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;

            // Keeps Update off until Init has fetched the inclinometer.
            enabled = false;
        }

        public override void Init()
        {
            inclinometer = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IInclinometer>();

            flankedInclination = new FilteredSignalEdge(0.1f, 0.1f);
            flankedInclination.OnHigh += OnInclination;

            enabled = true;
            _initialized = true;
        }

        private void OnInclination()
        {
            FireInfractionEvent();
        }
        
        private void Update()
        {
            if (!_initialized)
                return;

            // Both bounds are inclusive. For example, a pitch of 50 or a roll of -50 counts, while
            // -49.9 on both axes does not.
            var maxInclination = inclinometer.Pitching >= 50f || inclinometer.Rolling >= 50f ||
                inclinometer.Pitching <= -50f || inclinometer.Rolling <= -50f;

            flankedInclination.Update(maxInclination);
        }

        public override bool IsInfringing()
        {
            // False until Init creates the edge.
            return flankedInclination != null && flankedInclination.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                // Skipped before Init, when the edge does not exist yet.
                flankedInclination.OnHigh -= OnInclination;
            }
            base.Dispose();
        }
    }
}
