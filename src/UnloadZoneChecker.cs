/*
 * Tracks which unload zones and remote vehicles overlap this collider. It stays disabled until the
 * mining operations service is ready, then fetches the remote unload zone and follows physics
 * on/off changes. Trigger callbacks maintain _unloadZoneContainers, and after a respawn or disable
 * the list is rebuilt from stay events. Update keeps _isInRemoteZone true only while physics is
 * active and a remote vehicle overlaps.
 */
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class UnloadZoneChecker : MonoBehaviour {

    [System.NonSerialized]
    public RemoteUnloadZone remoteUnloadZone;
    [Inject] NetworkPhysicsManager networkPhysics;

    [System.NonSerialized]
    public bool _isInRemoteZone;

    [System.NonSerialized]
    public bool _arePhysicsActivated;

    bool _isRespawn;
    int _zoneCount;

    [System.NonSerialized]
    public List<UnloadZoneContainer> _unloadZoneContainers = new List<UnloadZoneContainer>();


    IMiningOperationsService miningOperations;

    [Inject] IVehicleService vehicleService;

    /// <summary>
    /// Disables the component until OnServiceReady turns it back on, and hooks respawn.
    /// </summary>
    [Inject]
    void Init(IMiningOperationsService miningOperations) {
        this.miningOperations = miningOperations;
        enabled = false;
        miningOperations.OnServiceReady += OnServiceReady;
        vehicleService.OnCompletedSpawn += OnRespawn;
    }

    void OnServiceReady(IService service) {
        remoteUnloadZone = miningOperations.GetRemoteUnloadZone();
        networkPhysics.OnPhysicsChange += PhysicsChange;
        this.enabled = true;
    }

    void PhysicsChange(bool status) {
        _arePhysicsActivated = status;
    }

    private UnloadZoneContainer uZC;
    void OnTriggerEnter(Collider col) {
        uZC = (UnloadZoneContainer)col.GetComponent(typeof(UnloadZoneContainer));

        if (ObjectUtil.IsNotNull(uZC)) {
            _unloadZoneContainers.Add(uZC);
        }
    }

    /// <summary>
    /// Only acts after a respawn: adds unlisted zones and stops rebuilding when a stay sees the
    /// same count as the last one or a collider without a zone. Example with zones A and B: stays
    /// add A (1), B (2), then A again leaves 2 equal to the stored 2 and rebuilding ends.
    /// </summary>
    private void OnTriggerStay(Collider col) {
        if (_isRespawn) { 
            uZC = (UnloadZoneContainer)col.GetComponent(typeof(UnloadZoneContainer));

            if (ObjectUtil.IsNotNull(uZC)) {
                if (!_unloadZoneContainers.Contains(uZC)) {
                    _unloadZoneContainers.Add(uZC);
                }

                if (_unloadZoneContainers.Count == _zoneCount) {
                    _isRespawn = false;
                }
                _zoneCount = _unloadZoneContainers.Count;
                return;
            }

            _isRespawn = false;
        }
    }

    void OnTriggerExit(Collider col) {
        uZC = (UnloadZoneContainer)col.GetComponent(typeof(UnloadZoneContainer));
        
        if (ObjectUtil.IsNotNull(uZC)) {
            _unloadZoneContainers.Remove(uZC);
        }
    }

    void Update() {

        // Entering needs both conditions; leaving happens as soon as either fails.
        if (!_isInRemoteZone && networkPhysics.IsGameObjectOverlapsRemoteVehicle(gameObject) && _arePhysicsActivated) {
            _isInRemoteZone = true;
        }

        if (_isInRemoteZone && (!networkPhysics.IsGameObjectOverlapsRemoteVehicle(gameObject) || !_arePhysicsActivated)) {
            _isInRemoteZone = false;
        }
    }

    void OnRespawn() {
        _unloadZoneContainers.Clear();
        _isRespawn = true;
    }

    void OnDestroy() {
        networkPhysics.OnPhysicsChange -= PhysicsChange;
        _unloadZoneContainers.Clear();
    }

    /// <summary>
    /// Disabling clears the list and starts a rebuild, as a respawn does.
    /// </summary>
    private void OnDisable() {
        OnRespawn();
    }
}
