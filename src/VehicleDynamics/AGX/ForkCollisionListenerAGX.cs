/*
 * Forwards fork contacts to both the main vehicle's lifter and its Algoryx rigidbody component,
 * skipping them while a spawn is in progress. Both targets are resolved together when the vehicle
 * becomes ready. Start-spawn and completed-spawn events turn the suppressing flag on and off.
 */
using agxCollide;
using agxSDK;
using AGXUnity.Collide;
using ALE.Services.Vehicle;
using UnityEngine;
using VehicleDynamics.Components;
using Zenject;

namespace VehicleDynamics.AGX
{
    public class ForkCollisionListenerAGX : BaseAlgoryxImpactListener
    {
        private IVehicleService _vehicleService;
        private ILifterAGX _lifter;
        private AlgoryxVehicleRigidbody _rigiBodyComponent;
        private bool _isSpawning;

        [Inject]
        private void Construct(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
            _vehicleService.OnStartSpawn += HandleOnStartSpawn;
            _vehicleService.OnCompletedSpawn += HandleOnCompletedSpawn;
        }

        private void OnVehicleReady()
        {
            _lifter = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ILifterAGX>();
            // The cast throws if the rigidbody component is a different IVehicleRigidbody
            // implementation.
            _rigiBodyComponent = (AlgoryxVehicleRigidbody) _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleRigidbody>();
        }

        protected override ContactEventListener.KeepContactPolicy DoEnterPolicy(double t, GameObject gameObject1,
            GameObject gameObject2, agxCollide.GeometryContact geometryContact, Tags[] tags)
        {
            // While spawning, contacts are kept without notifying the lifter or the rigidbody.
            if (_isSpawning)
            {
                return base.DoEnterPolicy(t, gameObject1, gameObject2, geometryContact, tags);
            }

            // Only the lifter is checked because the rigidbody component is assigned in the same
            // OnVehicleReady call.
            if (_lifter == null)
            {
                return base.DoEnterPolicy(t, gameObject1, gameObject2, geometryContact, tags);
            }

            // The lifter receives this component's own GameObject, not either of the contact's
            // objects.
            _lifter.NotifyCollision(gameObject, geometryContact, tags);
            _rigiBodyComponent.NotifyCollision(geometryContact, tags);

            return base.DoEnterPolicy(t, gameObject1, gameObject2, geometryContact, tags);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribes the spawn handlers only if injection set the service.
            if (_vehicleService != null)
            {
                _vehicleService.OnStartSpawn -= HandleOnStartSpawn;
                _vehicleService.OnCompletedSpawn -= HandleOnCompletedSpawn;
            }
        }

        private void HandleOnCompletedSpawn()
        {
            _isSpawning = false;
        }

        private void HandleOnStartSpawn()
        {
            _isSpawning = true;
        }
    }
}
