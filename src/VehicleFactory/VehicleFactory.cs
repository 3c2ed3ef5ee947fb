using System.Reflection;
using UnityEngine;
using Zenject;

namespace VehicleFactory
{
    /// <summary>
    /// Factory of the motor vehicle of the user vehicle: it instantiates the pieces of the vehicle, the prefab fields
    /// of its piece collections (the user vehicle's, which come first, then its motor vehicle's), by field name.
    /// A piece that no collection holds (a missing prefab) is logged as a vehicle factory error and gives null.
    /// The pieces are instantiated with the scene's container (the factory service injects it), so they are injected.
    /// </summary>
    public class VehicleFactory
    {
        protected const string LogTag = "VehicleFactory";

        private const string RootPiece = "rootPrefab";
        private const string Model3DPiece = "model3DPrefab";
        private const string RearviewPivotsPiece = "rearviewPivotsPrefab";

        private readonly BaseVehiclePieceCollection[] pieceCollections;

        [Inject] private DiContainer container;

        public VehicleFactory(UserVehiclePieceCollection userVehiclePieces, MotorVehiclePieceCollection motorVehiclePieces)
            : this(motorVehiclePieces.id, userVehiclePieces, motorVehiclePieces)
        {
        }

        protected VehicleFactory(int id, params BaseVehiclePieceCollection[] pieceCollections)
        {
            Id = id;
            this.pieceCollections = pieceCollections;
        }

        /// <summary>
        /// Database id of the vehicle (the motor vehicle or the trailer).
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// Instantiates the physics vehicle and gives its BaseUserVehicle component.
        /// </summary>
        public BaseUserVehicle InstantiateRoot()
        {
            GameObject root = InstantiateByPieceName<GameObject>(RootPiece);
            if (root == null)
            {
                return null;
            }

            BaseUserVehicle userVehicle = root.GetComponent<BaseUserVehicle>();
            if (userVehicle == null)
            {
                Debug.LogError($"{LogTag} [{ErrorCodes.GROUP_VEHICLE_FACTORY}-{ErrorCodes.CODE_COMPONENT_NOT_FOUND_IN_VEHICLE_PIECE}] No BaseUserVehicle in the piece [{RootPiece}] of vehicle {Id}");
            }
            return userVehicle;
        }

        /// <summary>
        /// Instantiates the graphic model of the vehicle.
        /// </summary>
        public GameObject InstantiateModel3D()
        {
            return InstantiateByPieceName<GameObject>(Model3DPiece);
        }

        /// <summary>
        /// Instantiates the pivots of the rearview mirrors of the vehicle.
        /// </summary>
        public GameObject InstantiateRearviewPivots()
        {
            return InstantiateByPieceName<GameObject>(RearviewPivotsPiece);
        }

        /// <summary>
        /// Instantiates the piece held by the field of that name of the first piece collection that holds it.
        /// </summary>
        public T InstantiateByPieceName<T>(string pieceName) where T : Object
        {
            foreach (BaseVehiclePieceCollection pieces in pieceCollections)
            {
                FieldInfo field = pieces.GetType().GetField(pieceName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                T prefab = field == null ? null : field.GetValue(pieces) as T;
                if (prefab != null)
                {
                    return container.InstantiatePrefab(prefab) as T;
                }
            }

            Debug.LogError($"{LogTag} [{ErrorCodes.GROUP_VEHICLE_FACTORY}-{ErrorCodes.CODE_VEHICLEFACTORY_PREFAB_NOT_FOUND}] Piece [{pieceName}] of vehicle {Id} not found");
            return null;
        }
    }
}
