using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The wind drag on a VPP vehicle: the force acts on its rigidbody, on the volume its size query gives (its world
    /// corners and center).
    /// </summary>
    public class VehicleDragForce : BaseDragForce, IVehicleReliant
    {
        private IVehicleSizeQuery sizeQuery;

        public void SetVehicle(Vehicle vehicle)
        {
            sizeQuery = vehicle.GetInteriorComponent<IVehicleSizeQuery>();
            SetRigidbody(vehicle.VehicleBase.cachedRigidbody);
            Init();
        }

        protected override Vector3[] GetVertices()
        {
            return sizeQuery.GetWorldCorners();
        }

        protected override Vector3 GetCenter()
        {
            return sizeQuery.GetCenter();
        }
    }
}
