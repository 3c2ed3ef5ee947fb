/*
 * Flags a rollover from the vehicle sensor's raw rotation. Init fetches the sensor controller, and
 * each frame tests the absolute x and z rotation components against an inspector threshold. A
 * FilteredSignalEdge filters the result, and its OnHigh event raises the infraction.
 */
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Sensor;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class OverturnInfraction : InfractionMonobehaviour
    {
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedOverturn;
        private ISensorController vehicleSensor;

        /// <summary>
        /// Inclusive bound on the absolute rotation components. If it is left at 0, any rotation
        /// satisfies it and the flag stays high.
        /// </summary>
        [SerializeField] private float inclinationForInfraction;

        [Inject]
        private void Inject(IVehicleService vehicleService)
        {
            // Update stays off until Init provides the sensor.
            enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            vehicleSensor = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();

            flankedOverturn = new FilteredSignalEdge(0.1f, 0.1f);
            flankedOverturn.OnHigh += OnOverturnDetected;

            enabled = true;
            _initialized = true;
        }

        private void OnOverturnDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized)
                return;

            // Only x and z are tested, and y is ignored. For example, with a threshold of 60, an x
            // of -60 or a z of 75 counts, while x 59 with z 10 does not.
            var overturned = Mathf.Abs(vehicleSensor.RotationRaw.x) >= inclinationForInfraction || Mathf.Abs(vehicleSensor.RotationRaw.z) >= inclinationForInfraction ;

            flankedOverturn.Update(overturned);
        }

        public override bool IsInfringing()
        {
            // False until Init creates the edge.
            return flankedOverturn != null && flankedOverturn.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                // Skipped when not initialized, because the edge is null then.
                flankedOverturn.OnHigh -= OnOverturnDetected;
            }
            base.Dispose();
        }
    }
}
