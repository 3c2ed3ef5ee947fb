using UnityEngine;
using Zenject;

namespace TellaDor.Vehicles
{
    /// <summary>
    /// Tells the scene (VehicleEnterInZone) when the user vehicle enters or leaves a roofed zone, casting a ray up from
    /// the vehicle at regular intervals (RaycastUnderRoof).
    /// </summary>
    public class VehicleInZoneVehicleBehaviour : BaseUserVehicleBehaviour
    {
        public float raycastIntervalInSeconds = 0.5f;

        [Inject] private RaycastUnderRoof _raycastUnderRoof;
        [Inject] private VehicleEnterInZone _vehicleEnterInZone;

        public override void InitMyself()
        {
            _raycastUnderRoof.CasterTransform = transform;
            _raycastUnderRoof.RaycastIntervalInSeconds = raycastIntervalInSeconds;
            _raycastUnderRoof.OnUnderRoof += HandleOnUnderRoof;
            StartCoroutine(_raycastUnderRoof.RayCastForCeiling());
        }

        private void HandleOnUnderRoof(bool underRoof)
        {
            _vehicleEnterInZone.Fire(underRoof);
        }

        public override void Dispose()
        {
            _raycastUnderRoof.Stop();
            _raycastUnderRoof.OnUnderRoof -= HandleOnUnderRoof;
        }
    }
}
