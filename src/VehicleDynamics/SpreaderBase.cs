/*
 * Holds a jointed spreader whose physical body does not collide until a vehicle has spawned. Awake
 * turns off collisions on every child rigidbody and caches the first child's body and joint. When
 * spawning completes, the joint is connected to the main vehicle's rigidbody and collisions are
 * switched back on.
 */
using UnityEngine;
using VPPIntegration_Namespace;

namespace VehicleDynamics
{
    public abstract class SpreaderBase : MonoBehaviour, ISpreader
    {
        protected IVehicleService _vehicleService;
        protected Rigidbody _spreaderRigidbody;
        protected Transform _physicsSpreader;

        private ConfigurableJoint _joint;

        private void Awake()
        {
            // Every direct child must carry a Rigidbody, otherwise GetComponent returns null and
            // this line throws.
            foreach (Transform physicsSpreader in transform)
            {
                physicsSpreader.GetComponent<Rigidbody>().detectCollisions = false;
            }

            _physicsSpreader = transform.GetChild(0);
            _spreaderRigidbody = _physicsSpreader.GetComponent<Rigidbody>();
            _joint = _physicsSpreader.GetComponent<ConfigurableJoint>();
        }

        public Transform GetSpreader()
        {
            return _spreaderRigidbody.transform;
        }

        protected virtual void HandleOnCompletedSpawn()
        {
            VPPIntegration vppIntegration = _vehicleService.MainVehicle.Model3D.transform.GetComponentInParent<VPPIntegration>();
            // Auto-configuration is turned off so that the fixed anchor, given in the connected
            // body's local space, is kept.
            _joint.autoConfigureConnectedAnchor = false;
            _joint.connectedAnchor = new Vector3(0, 2.7f, 4f);
            _joint.connectedBody = vppIntegration.vehicle.cachedRigidbody;

            foreach (Transform physicsSpreader in transform)
            {
                // Collisions are turned back on only after the joint has its connected body.
                physicsSpreader.GetComponent<Rigidbody>().detectCollisions = true;
            }
        }

        protected void OnDestroy()
        {
            if (_vehicleService != null)
            {
                _vehicleService.OnCompletedSpawn -= HandleOnCompletedSpawn;
            }
        }
    }
}
