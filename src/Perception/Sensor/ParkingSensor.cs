/*
 * Turns the gear and two raycasts into parking-sensor readings. Init waits for the vehicle to be
 * ready, and OnVehicleReady fetches the main vehicle's gearbox, size query and transform. Update
 * does nothing until all three exist. After that, a negative gear switches the sensor on, and
 * while it is on, Update casts a ray from each back corner and publishes the results in the public
 * fields.
 */
using System;
using UnityEngine;
using VehicleDynamics;

namespace Perception.Sensor
{
    /// <summary>
    /// The rear parking sensor: active while the reverse gear is engaged, it casts a ray backwards from each rear
    /// corner of the vehicle and tells whether something is behind, how far on each side and which side is nearer.
    /// </summary>
    [System.Serializable]
    public class ParkingSensor : SensorBase
    {
        [Range(0.1f, 10f)]
        public float maxDistance = 2.5f;

        [SerializeField]
        public LayerMask layers = ~0; // Everything

        [HideInInspector] public bool isActivated;
        [HideInInspector] public bool isEntity;
        [HideInInspector] public float minDistanceLeft;
        [HideInInspector] public float minDistanceRight;
        [HideInInspector] public float minDistance;
        [HideInInspector] public float relativeDistance;
        [HideInInspector] public int leftRightComparer;

        public event Action<bool> onActivation;

        private IVehicleService _vehicleService;
        private IGearbox _gearbox;
        private IVehicleSizeQuery _sizeQuery;
        private IVehicleTransform _vehicleTransform;

        public void Init(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            IVehicle dynamics = _vehicleService.MainVehicle.Dynamics;
            _gearbox = dynamics.GetInteriorComponent<IGearbox>();
            _sizeQuery = dynamics.GetInteriorComponent<IVehicleSizeQuery>();
            _vehicleTransform = dynamics.GetInteriorComponent<IVehicleTransform>();
        }

        public override void Update()
        {
            if (!enabled || ObjectUtil.IsNull(_gearbox) || ObjectUtil.IsNull(_sizeQuery) || ObjectUtil.IsNull(_vehicleTransform))
            {
                return;
            }

            // Negative gears count as reverse. onActivation fires only when the state flips, not
            // on every frame.
            bool activated = _gearbox.Gear() < 0;
            if (activated != isActivated)
            {
                isActivated = activated;
                if (onActivation != null)
                {
                    onActivation(isActivated);
                }
            }

            if (!isActivated)
            {
                // Only isEntity is cleared; the distance fields keep their last values from
                // reverse gear.
                isEntity = false;
                return;
            }

            Vector3 back = _sizeQuery.LocalBackPosition;
            float halfWidth = _sizeQuery.Width / 2f;
            Vector3 backwards = -_vehicleTransform.Forward;

            // Shifting the back position half the width to the left and to the right gives the two
            // rear corners in vehicle space. These are turned into world points before casting.
            minDistanceLeft = CastBackwards(_vehicleTransform.LocalToWorld(back + Vector3.left * halfWidth), backwards);
            minDistanceRight = CastBackwards(_vehicleTransform.LocalToWorld(back + Vector3.right * halfWidth), backwards);
            minDistance = Mathf.Min(minDistanceLeft, minDistanceRight);
            // A miss returns maxDistance, so isEntity is true only on a real hit and
            // relativeDistance is at most 1. With maxDistance 2.5, a left hit at 1.0 and a right
            // miss give minDistance 1.0, relativeDistance 0.4 and leftRightComparer -1.
            isEntity = minDistance < maxDistance;
            relativeDistance = minDistance / maxDistance;
            leftRightComparer = minDistanceLeft.CompareTo(minDistanceRight);
        }

        private float CastBackwards(Vector3 origin, Vector3 direction)
        {
            RaycastHit hit;
            // Trigger colliders are ignored, and the ray is maxDistance long.
            if (Physics.Raycast(origin, direction, out hit, maxDistance, (int)layers, QueryTriggerInteraction.Ignore))
            {
                return hit.distance;
            }

            return maxDistance;
        }

        public override void FinalizeInScene()
        {
            // With these cleared, Update returns at once until OnVehicleReady fills them again.
            _gearbox = null;
            _sizeQuery = null;
            _vehicleTransform = null;
        }
    }
}
