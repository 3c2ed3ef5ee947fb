/*
 * Copies the cargo totals of the scenery cargo manager onto the data bus. Create takes the manager
 * from the mining operations service and returns null when either the service or its manager is
 * missing, so a caller only gets a writer when there is a manager to read. Each Write call then
 * pushes six values under their own keys.
 */
using UnityEngine;
using static VehicleDynamics.Dumper;
using TellaDor.Operations;

namespace TellaDor.Services.Bus
{
    public class SceneryCargoManagerWriter : IBusWriter
    {
        IDataBusService bus;
        ISceneryCargoManager sceneryCargoManager;

        public static SceneryCargoManagerWriter Create(
            IDataBusService bus,
            IMiningOperationsService miningOperationService)
        {
            ISceneryCargoManager cManager = null;
            if (miningOperationService != null)
            {
                cManager = miningOperationService.GetCargoManager();
            }

            if (cManager != null)
            {
                return new SceneryCargoManagerWriter(bus,
                    cManager);
            }
            return null;
        }

        public SceneryCargoManagerWriter(IDataBusService bus,
            ISceneryCargoManager sceneryCargoManager)
        {
            this.bus = bus;
            this.sceneryCargoManager = sceneryCargoManager;
        }

        /// <summary>
        /// Reads the manager's current values on every call and caches nothing between calls.
        /// </summary>
        public void Write()
        {

            bus.Write(DataBusKey.CargoInVehicle,
                sceneryCargoManager.CargoInVehicle);
            bus.Write(DataBusKey.SandUnloadedOnDumper,
                sceneryCargoManager.SandUnloadedOnDumper);
            bus.Write(DataBusKey.RocksUnloadedOnDumper,
                sceneryCargoManager.RocksUnloadedOnDumper);
            bus.Write(DataBusKey.SandUnloadedOnGround,
                sceneryCargoManager.SandUnloadedOnGround);
            bus.Write(DataBusKey.RocksUnloadedOnGround,
                sceneryCargoManager.RocksUnloadedOnGround);
            bus.Write(DataBusKey.MaterialUnloadedOnCrusher,
                sceneryCargoManager.MaterialUnloadedOnCrusher);
        }

        /// <summary>
        /// Holds no resources of its own, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
