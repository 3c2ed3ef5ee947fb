/*
 * Scene service contract for a mining scene that hands out the deformable mesh, cargo,
 * dumper-spawner and unload-zone objects and spawns dumpers by lane index. Tile changes are
 * identified by zone id and tile index, with a network notify call, a local notify call and a
 * typed event.
 */
using UnityEngine;
using System;

namespace TellaDor.Services
{
    public interface IMiningOperationsService : ISceneService {
        DeformableMeshController GetDeformableMeshController();
        ISceneryCargoManager GetCargoManager();
        CargoDumperSpawnerManager GetCargoDumperSpawnerManager();
        RemoteUnloadZone GetRemoteUnloadZone();

        TSTrafficAI SpawnCargoDumper(int laneindex);

        void DisableDumper( object sender );

        void NetNotifyMeshTileModified(int zoneid, int tileindex);
        event Action IsVehiclePoolReady;
        event EventHandler<MiningOperationsService.TileModifiedEventArgs> TileModified;
        void NotifyTileModified(int zoneid, int tileindex);

        DeformableMeshStatusData GetDeformableMeshesStatus(int id, int tileindex);
    }
}
