/*
 * Flags stopping on a railway with the handbrake applied. Init takes the vehicle's input,
 * rigidbody and perception controller. Each frame combines the handbrake, the perception
 * controller's InARailway flag and a speed below 2 km/h. A FilteredSignalEdge filters the result,
 * and its OnHigh event raises the infraction.
 */
namespace TellaDor.Services.Infraction
{
    using global::Perception;
    using UnityEngine;
    using VehicleDynamics;
    using Zenject;

    public class ParkedInARailwayInfracction : InfractionMonobehaviour
    {
        private IVehicleService _vehicleService;
        private FilteredSignalEdge _flankedStoppedInARailway;
        private IVehicleInput _input;
        private IVehiclePerceptionController _vehiclePerception;
        private IVehicleRigidbody _vehiclePhysics;

        [Inject]
        private void Inject(IVehicleService vehicleService)
        {
            // The component stays enabled after injection. Update relies on _initialized to wait
            // for Init.
            _vehicleService = vehicleService;
        }

        public override void Init()
        {

            VehicleDynamics.IVehicle vehicle = _vehicleService.MainVehicle.Dynamics;
            _input = vehicle.GetInteriorComponent<IVehicleInput>();
            // Perception comes from the main vehicle itself, while input and rigidbody come from
            // its Dynamics.
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _vehiclePhysics = vehicle.VehicleRigidbody;

            _flankedStoppedInARailway = new FilteredSignalEdge(0.1f, 0.1f);
            _flankedStoppedInARailway.OnHigh += OnStoppedInARailwayDetected;

            _initialized = true;
        }


        private void OnStoppedInARailwayDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized)
                return;

            var handBrake = _input.IsHandbrake();
            var inARailway = _vehiclePerception.InARailway;
            // Strictly below 2 km/h counts as stopped, so exactly 2 does not.
            var stopped = _vehiclePhysics.SpeedInKilometersPerHour() < 2f;

            // All three must hold in the same frame. For example, the handbrake on a railway at 5
            // km/h does not count.
            var stoppedInARailway = handBrake && inARailway && stopped;

            _flankedStoppedInARailway.Update(stoppedInARailway);
        }

        public override bool IsInfringing()
        {
            // False until Init has created the edge.
            return _flankedStoppedInARailway != null && _flankedStoppedInARailway.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                // Guarded because the edge exists only after Init.
                _flankedStoppedInARailway.OnHigh -= OnStoppedInARailwayDetected;
            }

            base.Dispose();
        }
    }
}
