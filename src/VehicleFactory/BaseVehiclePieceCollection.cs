using UnityEngine;

namespace VehicleFactory
{
    /// <summary>
    /// The pieces of a vehicle of the vehicle database, found by the id of its database entry.
    /// A piece is a prefab field; the vehicle factory instantiates it by its field name.
    /// </summary>
    [System.Serializable]
    public abstract class BaseVehiclePieceCollection
    {
        public int id;

        /// <summary>
        /// The physics vehicle, whose root carries the BaseUserVehicle component.
        /// </summary>
        public GameObject rootPrefab;

        /// <summary>
        /// The graphic model of the vehicle.
        /// </summary>
        public GameObject model3DPrefab;
    }
}
