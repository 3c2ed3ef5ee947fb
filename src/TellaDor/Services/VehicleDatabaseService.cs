/*
 * Builds the list of user vehicles from the serialized database at global initialization, and
 * looks them up by menu key or id. GlobalInitialization fails the service when the manager or its
 * user data is missing. Otherwise it wraps each user vehicle, together with the shared user data,
 * in a UserVehicleHelper. The lookups scan UserVehicles linearly and return the first match or
 * null. They need a successful initialization first, because the list stays null otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleDatabase;
using VehicleDatabase.DataModel;
using VehicleFactory;

namespace TellaDor.Services
{
    /// <summary>
    /// The simulator's vehicle database: the user vehicles of the database data (DataModelManager) and the
    /// collection of their pieces, found by menu key or id.
    /// </summary>
    public class VehicleDatabaseService : MonoBehaviour, IVehicleDatabaseService
    {
        [SerializeField] private DataModelManager dataModelManager;
        [SerializeField] private VehiclePiecesCollection piecesCollection;

        private readonly string logTag = typeof(VehicleDatabaseService).Name;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public List<UserVehicleHelper> UserVehicles { get; private set; }
        public VehiclePiecesCollection PiecesCollection { get { return piecesCollection; } }

        public void GlobalInitialization()
        {
            if (dataModelManager == null || dataModelManager.userData == null)
            {
                // On this path the method returns without setting IsServiceReady, so it stays
                // false and no ready event is raised.
                OnServiceFailed?.Invoke(this, ErrorCodes.GROUP_VEHICLE_FACTORY, ErrorCodes.CODE_VEHICLEFACTORY_DATABASE_NOT_FOUND, "Vehicle database not found");
                return;
            }

            var userData = dataModelManager.userData;
            UserVehicles = userData.userVehicles.Select(userVehicle => new UserVehicleHelper(userVehicle, userData)).ToList();
            Debug.Log($"{logTag} {UserVehicles.Count} user vehicles");

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public UserVehicleHelper GetByMenuKey(string menuKey)
        {
            // When menu keys repeat, the earliest vehicle in database order wins. An unknown key
            // gives null.
            return UserVehicles.FirstOrDefault(vehicle => vehicle.MenuKey == menuKey);
        }

        public UserVehicleHelper GetById(int id)
        {
            return UserVehicles.FirstOrDefault(vehicle => vehicle.Id == id);
        }

        public string GetMenuKeyFromId(int id)
        {
            var vehicle = GetById(id);
            // An unknown id gives null instead of a menu key.
            return vehicle == null ? null : vehicle.MenuKey;
        }
    }
}
