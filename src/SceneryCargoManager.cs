/*
 * Keeps running totals of material unloaded in each zone. Every UnloadZoneContainer found when the
 * scene initializes, plus the remote unload zone from the mining operations service, reports
 * changes through OnCargoVariationInZone. CargoOperations adds each amount to the matching total.
 * Injecting the orchestrator registers this manager for InitializeInScene, which does the
 * subscribing, and Dispose undoes it. CargoInVehicle is a read/write property that the event path
 * never changes.
 */
using System.Collections.Generic;
using static TellaDor.Exercises;
using UnityEngine;
using TellaDor.Services;
using Zenject;

public class SceneryCargoManager : MonoBehaviour, ISceneryCargoManager, IInitializeInScene
{
    float _cargoInVehicle = 0f;
    float _cargoFillRate = 0f;
    float _sandUnloadedOnDumper = 0;
    float _rocksUnloadedOnDumper = 0;
    float _sandUnloadedOnGround = 0;
    float _rocksUnloadedOnGround = 0;
    float _materialUnloadedOnCrusher = 0;
    /// <summary>
    /// This list records every container subscribed to, so Dispose can unsubscribe exactly those
    /// containers.
    /// </summary>
    List<UnloadZoneContainer> unloadZonesList = new List<UnloadZoneContainer>();

    [Inject]
    IMiningOperationsService miningOperations;
    RemoteUnloadZone remoteZone;

    [Inject]
    public void Inject(IOrchestrator o)
    {
        SubscribeToFlow(o);
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
    }

    public void InitializeInScene()
    {
        // FindObjectsOfType returns only active objects, so containers that are inactive at this
        // point are not subscribed.
        UnloadZoneContainer[] zones = FindObjectsOfType(typeof(UnloadZoneContainer)) as UnloadZoneContainer[];
        foreach (UnloadZoneContainer zone in zones)
        {
            SubscribeToCargoOperations(zone);
        }

        remoteZone = miningOperations.GetRemoteUnloadZone();
        remoteZone.OnCargoVariationInZone += CargoOperations;
    }

    /// <summary>
    /// Zone values that are not listed are ignored. A negative amount lowers the total. For
    /// example, a Rocks event of 2.5 raises RocksUnloadedOnGround by 2.5.
    /// </summary>
    void CargoOperations(float addedCargo, UnloadZone zone)
    {
        if (zone == UnloadZone.Rocks)
            RocksUnloadedOnGround += addedCargo;
        if (zone == UnloadZone.Sand)
            SandUnloadedOnGround += addedCargo;
        if (zone == UnloadZone.Crusher)
            MaterialUnloadedOnCrusher += addedCargo;
        if (zone == UnloadZone.RockDumper)
            RocksUnloadedOnDumper += addedCargo;
        if (zone == UnloadZone.SandDumper)
            SandUnloadedOnDumper += addedCargo;
    }

    /// <summary>
    /// Calling this twice with the same container adds it twice and subscribes twice, so each of
    /// its events is counted twice.
    /// </summary>
    public void SubscribeToCargoOperations(UnloadZoneContainer UZContainer)
    {
        unloadZonesList.Add(UZContainer);
        UZContainer.OnCargoVariationInZone += this.CargoOperations;
    }
    /// <summary>
    /// List.Remove removes only the first matching entry.
    /// </summary>
    public void UnsubscribeToCargoOperations(UnloadZoneContainer UZContainer)
    {
        UZContainer.OnCargoVariationInZone -= this.CargoOperations;
        unloadZonesList.Remove(UZContainer);
    }

    public float CargoInVehicle
    {
        get { return _cargoInVehicle; }
        set { _cargoInVehicle = value; }
    }

    public float SandUnloadedOnDumper
    {
        get { return _sandUnloadedOnDumper; }
        set { _sandUnloadedOnDumper = value; }
    }
    public float RocksUnloadedOnDumper
    {
        get { return _rocksUnloadedOnDumper; }
        set { _rocksUnloadedOnDumper = value; }
    }
    public float SandUnloadedOnGround
    {
        get { return _sandUnloadedOnGround; }
        set { _sandUnloadedOnGround = value; }
    }
    public float RocksUnloadedOnGround
    {
        get { return _rocksUnloadedOnGround; }
        set { _rocksUnloadedOnGround = value; }
    }

    public float MaterialUnloadedOnCrusher
    {
        get { return _materialUnloadedOnCrusher; }
        set { _materialUnloadedOnCrusher = value; }
    }

    public void Dispose()
    {
        // The loop walks backwards because each unsubscribe removes the current entry from this
        // same list. A forward index loop would skip entries.
        for (int i = unloadZonesList.Count - 1; i >= 0; i--)
        {
            this.UnsubscribeToCargoOperations(unloadZonesList[i]);
        }
        remoteZone.OnCargoVariationInZone -= CargoOperations;
    }
}
