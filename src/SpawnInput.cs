/*
 * Maps input actions to vehicle spawn requests. Eight buttons each request a spawn at a fixed slot
 * from 1 to 8, and two more request a spawn at a set distance ahead of or behind. Init builds the
 * slot delegates, and Tick polls all ten actions only while the spawner service reports ready.
 */
using BeyondFleet.Traffic.Components;
using TellaDor.Models.Config.Json;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

/// <summary>
/// 
///Manage all and local spawn system inputs
///
/// </summary>
public class SpawnInput : BasicPIInputProxy {
    /// <summary>
    /// The sign separates the two requests: a negative distance is used for behind and a positive
    /// one for in front.
    /// </summary>
    private const float BehindDistance = -30f;
    private const float InFrontDistance = 50f;
	[Inject]
    private IVehicleSpawnerService _vehicleSpawnerService;
    private System.Action spawnAt1;
    private System.Action spawnAt2;
    private System.Action spawnAt3;
    private System.Action spawnAt4;
    private System.Action spawnAt5;
    private System.Action spawnAt6;
    private System.Action spawnAt7;
    private System.Action spawnAt8;
    /// <summary>
    /// Each delegate fixes one slot number so the call fits the parameterless Action used by
    /// CheckInputAndDo.
    /// </summary>
    protected override void Init() {
        spawnAt1 = delegate { _vehicleSpawnerService.RequestSpawnAt(1); };
        spawnAt2 = delegate { _vehicleSpawnerService.RequestSpawnAt(2); };
        spawnAt3 = delegate { _vehicleSpawnerService.RequestSpawnAt(3); };
        spawnAt4 = delegate { _vehicleSpawnerService.RequestSpawnAt(4); };
        spawnAt5 = delegate { _vehicleSpawnerService.RequestSpawnAt(5); };
        spawnAt6 = delegate { _vehicleSpawnerService.RequestSpawnAt(6); };
        spawnAt7 = delegate { _vehicleSpawnerService.RequestSpawnAt(7); };
        spawnAt8 = delegate { _vehicleSpawnerService.RequestSpawnAt(8); };
    }

    protected override bool IsReady() {
        return _vehicleSpawnerService.IsServiceReady;
    }

    /// <summary>
    /// Slot presses are checked before the two distance presses, so in a frame with both, the slot
    /// requests are made first.
    /// </summary>
    protected override void Tick() {
        CheckInputAndDo((int)SpawnAction.SpawnAt1, spawnAt1);
        CheckInputAndDo((int)SpawnAction.SpawnAt2, spawnAt2);
        CheckInputAndDo((int)SpawnAction.SpawnAt3, spawnAt3);
        CheckInputAndDo((int)SpawnAction.SpawnAt4, spawnAt4);
        CheckInputAndDo((int)SpawnAction.SpawnAt5, spawnAt5);
        CheckInputAndDo((int)SpawnAction.SpawnAt6, spawnAt6);
        CheckInputAndDo((int)SpawnAction.SpawnAt7, spawnAt7);
        CheckInputAndDo((int)SpawnAction.SpawnAt8, spawnAt8);
        // The spawnAt404 action is routed to the in-front spawn and spawnAt405 to the behind
        // spawn.
        CheckInputAndDo((int)SpawnAction.spawnAt404, SpawnInFront );
        CheckInputAndDo((int)SpawnAction.spawnAt405, SpawnBehind );
    }

    /// <summary>
    /// Unlike the slot spawns, this goes through NetRequestSpawnAtDistance, passing -30.
    /// </summary>
    private void SpawnBehind()
	{
		_vehicleSpawnerService.NetRequestSpawnAtDistance(BehindDistance);
		

	}

    /// <summary>
    /// Passes 50 to the same distance request used by SpawnBehind.
    /// </summary>
    private void SpawnInFront()

    {
		_vehicleSpawnerService.NetRequestSpawnAtDistance(InFrontDistance);
		

	}
}
