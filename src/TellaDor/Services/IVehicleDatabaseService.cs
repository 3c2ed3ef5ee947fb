using TellaDor.HUD;
using VehicleDatabase;
using VehicleFactory;
using TellaDor.VehicleSetup;
using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// Service for managing the vehicle database service.
    /// </summary>
    public interface IVehicleDatabaseService : IGlobalService
    {
        /// <summary>
        /// User vehicles with all permissions for all exercises in this simulator.
        /// </summary>
        List<UserVehicleHelper> UserVehicles { get; }
        
        /// <summary>
        /// User vehicles pieces mesh renderers and assigned prefabs collection. 
        /// </summary>
        VehiclePiecesCollection PiecesCollection { get; }

        /// <summary>
        /// Gets a user vehicle by the assigned menud key or null if nto found.
        /// </summary>
        /// <param name="menuKey"></param>
        /// <returns></returns>
        UserVehicleHelper GetByMenuKey(string menuKey);
        
        /// <summary>
        /// Gets a user vehicle by the asigned id or null if not found.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        UserVehicleHelper GetById(int id);
        
        /// <summary>
        /// Gets the assigned mneu key from a user vehicle id or null if not found.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        string GetMenuKeyFromId(int id);
    }
}
