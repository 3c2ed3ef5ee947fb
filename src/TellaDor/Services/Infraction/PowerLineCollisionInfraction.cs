using VehicleDynamics;
using Perception;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// Flags power line entities reported by the vehicle's perception. Init takes the perception
    /// controller. Each frame reads its HasPowerLineEntities flag into a FilteredSignalEdge, whose
    /// OnHigh event raises the infraction.
    /// </summary>
    public class PowerLineCollisionInfraction : InfractionMonobehaviour
    {

        IVehicleService vehicleService;
        FilteredSignalEdge flankedPowerLineCollision;
        IVehiclePerceptionController _vehiclePerception;
        private Vector2 vector = new Vector2(0f, 180f);

        [Inject]
        private void Inject(IVehicleService vehicleService)
        {
            // The component is not disabled here, so the _initialized check in Update keeps it
            // idle until Init.
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            _vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            flankedPowerLineCollision = new FilteredSignalEdge(0.1f, 0.1f);
            flankedPowerLineCollision.OnHigh += OnPowerLineCollisionDetected;
            _initialized = true;
        }

        private void OnPowerLineCollisionDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized)
                return;

            // Reads a flag from the perception controller without further checks, so any reported
            // power line entity counts.
            var powerLineDetected = _vehiclePerception.HasPowerLineEntities;
             
            flankedPowerLineCollision.Update(powerLineDetected);
        }

        public override bool IsInfringing()
        {
            // False until Init builds the edge.
            return flankedPowerLineCollision != null && flankedPowerLineCollision.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                // Guarded because the edge is null before Init.
                flankedPowerLineCollision.OnHigh -= OnPowerLineCollisionDetected;
            }
            base.Dispose();
        }
    }
}
