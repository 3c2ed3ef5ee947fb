using UnityEngine;

namespace VehicleFactory
{
    /// <summary>
    /// The pieces of a motor vehicle of the vehicle database.
    /// </summary>
    [System.Serializable]
    public class MotorVehiclePieceCollection : BaseVehiclePieceCollection
    {
        /// <summary>
        /// The pivots of the rearview mirrors (RearviewDescriptor children).
        /// </summary>
        public GameObject rearviewPivotsPrefab;

        /// <summary>
        /// The perception and the sounds of the vehicle, which its PieceInstantiators hang from its physics vehicle.
        /// </summary>
        public GameObject perceptionPrefab;

        public GameObject audioPrefab;

        /// <summary>
        /// A loader's bucket (its cargo containers and sand manipulator), which hangs from the bucket's cargo anchor.
        /// </summary>
        public GameObject bucketPrefab;
    }
}
