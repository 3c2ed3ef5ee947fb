/// <summary>
/// Scenery cargo accounting of the mining operations: the tons unloaded in each kind of zone (ground piles, crusher,
/// dumpers) by the user's machine. The unload zone containers that come and go (the dumpers) subscribe to it.
/// </summary>
public interface ISceneryCargoManager
{
    float CargoInVehicle { get; }
    float SandUnloadedOnDumper { get; }
    float RocksUnloadedOnDumper { get; }
    float SandUnloadedOnGround { get; }
    float RocksUnloadedOnGround { get; }
    float MaterialUnloadedOnCrusher { get; }

    void SubscribeToCargoOperations(UnloadZoneContainer UZContainer);
    void UnsubscribeToCargoOperations(UnloadZoneContainer UZContainer);
}
