using System;
using TellaDor;
using TellaDor.Services;

/// <summary>
/// Mining operations service of the scenes without mining operations (FakeMiningOperationInstaller): no deformable
/// meshes, no cargo accounting and no dumpers; the material unloaded over remote vehicles goes to a remote unload zone
/// that nobody counts.
/// </summary>
public class FakeMiningOperationService : IMiningOperationsService
{
    private readonly RemoteUnloadZone _remoteUnloadZone = new RemoteUnloadZone();

    public string ServiceName => "FakeMiningOperationService";
    public bool IsServiceReady => true;

    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;
    public event Action IsVehiclePoolReady;
    public event EventHandler<MiningOperationsService.TileModifiedEventArgs> TileModified;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        if (OnServiceReady != null)
        {
            OnServiceReady(this);
        }
    }

    public void OnExerciseEndInScene()
    {
        // Nothing to do here
    }

    public void FinalizeInScene()
    {
        // Nothing to do here
    }

    public DeformableMeshController GetDeformableMeshController()
    {
        return null;
    }

    public ISceneryCargoManager GetCargoManager()
    {
        return null;
    }

    public CargoDumperSpawnerManager GetCargoDumperSpawnerManager()
    {
        return null;
    }

    public RemoteUnloadZone GetRemoteUnloadZone()
    {
        return _remoteUnloadZone;
    }

    public TSTrafficAI SpawnCargoDumper(int laneindex)
    {
        return null;
    }

    public void DisableDumper(object sender)
    {
        // Nothing to do here
    }

    public void NetNotifyMeshTileModified(int zoneid, int tileindex)
    {
        // Nothing to do here
    }

    public void NotifyTileModified(int zoneid, int tileindex)
    {
        if (TileModified != null)
        {
            TileModified(this, new MiningOperationsService.TileModifiedEventArgs(zoneid, tileindex));
        }
    }

    public DeformableMeshStatusData GetDeformableMeshesStatus(int id, int tileindex)
    {
        return null;
    }
}
