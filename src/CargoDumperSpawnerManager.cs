/*
 * Spawns a cargo dumper for the lane of the call zone the player is in and lets the player send it
 * away with the horn. Initialize wires the respawn and vehicle pool events; when the pool is
 * ready, every call zone trigger is hooked, and a zone that already contains the player's vehicle
 * starts the flow at once. Starting a flow subscribes the horn and runs CheckDumper, which waits
 * until no active dumper remains and then spawns one, paused and later kinematic. Leaving the
 * zone, entering its security trigger or respawning unsubscribes the horn and stops the check.
 */
using UnityEngine;
using TellaDor.Services;

public class CargoDumperSpawnerManager : MonoBehaviour
{
    [Zenject.Inject]
    private IInputService inputService;

    private IMiningOperationsService miningOperationsService;
    private ISceneryCargoManager sceneryCargoManager;

    private DumperCallZoneDescriptor[] dumperCallZones;

    /// <summary>
    /// Tracks whether the horn is held, so one press releases at most one dumper; it resets only
    /// once the button reads as released.
    /// </summary>
    private bool hornPressed = false;
    private int zoneID;
    private TSTrafficAI dumper;
    private Rigidbody dumperRB;
    private bool dumperIsLeaving = false;
    private DumperCallZoneDescriptor _currentZone;
    private RigidBodyObservable _securityZone;
    private VehicleDynamics.IVehicleService _vehicleService;
    private bool isCheckDumperRunning = false;

    /// <summary>
    /// Input action id for the horn, used for every button subscription and query here.
    /// </summary>
    private const int actionClaxon = 33;

    public void Initialize(IMiningOperationsService _miningOperationsService, VehicleDynamics.IVehicleService _vehicleService)
    {
        // The horn state is read as soon as the input service is ready, so a horn already held at
        // that moment does not count as a new press.
        if (!inputService.IsServiceReady)
        {
            inputService.OnServiceReady += (IService service) =>
            {
                hornPressed = inputService.GetButton(actionClaxon);
            };
        }
        else
        {
            hornPressed = inputService.GetButton(actionClaxon);
        }

        this._vehicleService = _vehicleService;
        _vehicleService.OnStartSpawn += OnRespawn;

        miningOperationsService = _miningOperationsService;
        miningOperationsService.IsVehiclePoolReady += SubscribeCallZoneTriggers;

        sceneryCargoManager = miningOperationsService.GetCargoManager();
    }

    private void SubscribeCallZoneTriggers()
    {
        dumperCallZones = FindObjectsOfType(typeof(DumperCallZoneDescriptor)) as DumperCallZoneDescriptor[];

        foreach (DumperCallZoneDescriptor zone in dumperCallZones)
        {
            RigidBodyObservable trigger = zone.gameObject.GetComponent<RigidBodyObservable>();
            trigger.OnTriggerEnterObserver += StartDumperFlow;
            trigger.OnTriggerExitObserver += StopDumperFlow;

            // Covers a vehicle that is already inside a zone when its trigger is hooked, since the
            // enter event for it may already have passed.
            if (zone.GetComponent<Collider>().bounds.Contains(_vehicleService.MainVehicle.Model3D.transform.position))
            {
                StartDumperFlow(zone);
            }
        }
    }

    /// <summary>
    /// For the player, starts the flow for the zone and then removes this stay handler from every
    /// zone trigger, so it acts only once.
    /// </summary>
    private void SimulationStartFlow(Collider col, GameObject self)
    {
        if (col.tag == "Player")
        {
            StartDumperFlow(col, self);

            foreach (DumperCallZoneDescriptor zone in dumperCallZones)
            {
                RigidBodyObservable trigger = zone.gameObject.GetComponent<RigidBodyObservable>();
                trigger.OnTriggerStayObserver -= SimulationStartFlow;
            }
        }
    }

    void StartDumperFlow(Collider col, GameObject self)
    {
        if (col.tag == "Player")
        {
            DumperCallZoneDescriptor c = self.GetComponent<DumperCallZoneDescriptor>();
            _securityZone = c.securityTrigger;
            _securityZone.OnTriggerEnterObserver += SecurityStopDumperFlow;
            _securityZone.OnTriggerExitObserver += SecurityStartDumperFlow;
            // When the player moves into a different zone while a dumper exists, that dumper goes
            // to DisableDumper; CheckDumper spawns again only once the dumper is gone or inactive.
            if (c != _currentZone && dumper != null)
            {
                miningOperationsService.DisableDumper(dumper);
            }
            _currentZone = c;
            zoneID = c.LaneID;
            
            // Both press and release go to ReleaseDumper, which tells them apart by reading the
            // button state.
            inputService.SubscribeButtonPressed(ReleaseDumper, actionClaxon);
            inputService.SubscribeButtonReleased(ReleaseDumper, actionClaxon);
            if (!isCheckDumperRunning)
            {
                StartCoroutine("CheckDumper");
                isCheckDumperRunning = true;
            }
        }
    }

    /// <summary>
    /// Does the same steps as the trigger handler but without the Player tag check, for a zone
    /// found to contain the vehicle when the triggers are hooked.
    /// </summary>
    private void StartDumperFlow(DumperCallZoneDescriptor zone)
    {

        _securityZone = zone.securityTrigger;
        _securityZone.OnTriggerEnterObserver += SecurityStopDumperFlow;
        _securityZone.OnTriggerExitObserver += SecurityStartDumperFlow;
        if (zone != _currentZone && dumper != null)
        {
            miningOperationsService.DisableDumper(dumper);
        }
        _currentZone = zone;
        zoneID = zone.LaneID;

        inputService.SubscribeButtonPressed(ReleaseDumper, actionClaxon);
        inputService.SubscribeButtonReleased(ReleaseDumper, actionClaxon);
        if (!isCheckDumperRunning)
        {
            StartCoroutine("CheckDumper");
            isCheckDumperRunning = true;
        }
    }

    /// <summary>
    /// Leaving the security trigger restores the horn subscription and the dumper check.
    /// </summary>
    private void SecurityStartDumperFlow(Collider col, GameObject self)
    {
        if (col.tag == "Player")
        {
            inputService.SubscribeButtonPressed(ReleaseDumper, actionClaxon);
            inputService.SubscribeButtonReleased(ReleaseDumper, actionClaxon);

            if (!isCheckDumperRunning)
            {
                StartCoroutine("CheckDumper");
                isCheckDumperRunning = true;
            }
        }
    }

    /// <summary>
    /// While the player is inside the security trigger, the horn is ignored and no dumper is
    /// spawned.
    /// </summary>
    private void SecurityStopDumperFlow(Collider col, GameObject self)
    {
        if (col.tag == "Player")
        {
            inputService.UnsubscribeButtonPressed(ReleaseDumper, actionClaxon);
            inputService.UnsubscribeButtonReleased(ReleaseDumper, actionClaxon);

            StopCoroutine("CheckDumper");
            isCheckDumperRunning = false;
        }
    }

    /// <summary>
    /// Exiting the call zone also drops the security trigger handlers, so the next zone entered
    /// hooks its own security trigger from scratch.
    /// </summary>
    private void StopDumperFlow(Collider col, GameObject self)
    {
        if (col.tag == "Player")
        {
            if (_securityZone != null)
            {
                _securityZone.OnTriggerEnterObserver -= SecurityStopDumperFlow;
                _securityZone.OnTriggerExitObserver -= SecurityStartDumperFlow;
            }
            _securityZone = null;
            inputService.UnsubscribeButtonPressed(ReleaseDumper, actionClaxon);
            inputService.UnsubscribeButtonReleased(ReleaseDumper, actionClaxon);

            StopCoroutine("CheckDumper");
            isCheckDumperRunning = false;
        }
    }

    System.Collections.IEnumerator CheckDumper()
    {
        // Polls every 0.3 seconds and falls through at once when there is no dumper, so the first
        // flow start spawns immediately.
        while (dumper != null && dumper.isActiveAndEnabled)
        {
            yield return new WaitForSeconds(0.3f);            
        }

        dumper = null;
        dumperIsLeaving = false;
        // Cleared before SpawnDumper, so the check start inside it launches a new CheckDumper that
        // watches the newly spawned dumper.
        isCheckDumperRunning = false;
        SpawnDumper();
    }

    System.Collections.IEnumerator KinematicDumper()
    {
        // The dumper keeps normal physics for two seconds after spawning, then becomes kinematic
        // with no interpolation so it holds its place.
        yield return new WaitForSeconds(2);
        dumperRB = dumper.GetComponent<Rigidbody>();
        dumperRB.isKinematic = true;
        dumperRB.interpolation = RigidbodyInterpolation.None;
    }

    private void SpawnDumper()
    {
        dumper = miningOperationsService.SpawnCargoDumper(zoneID);

        UnloadZoneContainer unloadZoneContainer = dumper.GetComponentInChildren<UnloadZoneContainer>();

        // The call zone's dumper type sets which unload zone the dumper's container counts as; any
        // other type leaves it unchanged.
        if(_currentZone.dumperType == DumperType.Rock)
        {
            unloadZoneContainer._unloadZone = UnloadZone.RockDumper;
        }

        if(_currentZone.dumperType == DumperType.Sand)
        {
            unloadZoneContainer._unloadZone = UnloadZone.SandDumper;
        }
        
        sceneryCargoManager.SubscribeToCargoOperations(unloadZoneContainer);

        // The dumper is spawned paused; only the horn in ReleaseDumper resumes it.
        dumper.Pause();

        dumperRB = dumper.GetComponent<Rigidbody>();
        StartCoroutine("KinematicDumper");

        if (!isCheckDumperRunning)
        {
            StartCoroutine("CheckDumper");
            isCheckDumperRunning = true;
        }
    }

    void ReleaseDumper(InputEventData inputEventData)
    {
        // A release needs the horn down on this event, the horn not already marked held, an
        // existing dumper, and a speed of at most 1.
        if (inputService.GetButton(inputEventData.GetActionId()) && !hornPressed && (dumper != null) && (dumper.CarSpeed <= 1.0f))
        {
            // Stops any pending kinematic switch so the dumper keeps dynamic physics while it
            // drives off.
            StopCoroutine("KinematicDumper");
            dumperRB.interpolation = RigidbodyInterpolation.Interpolate;
            dumperRB.isKinematic = false;
            hornPressed = true;
            dumper.Resume();
            dumperIsLeaving = true;
            // The dumper's cargo link is removed a second later, so cargo operations stop counting
            // toward the departing dumper.
            StartCoroutine("UnsubscribeDumper");
        }
        if (!inputService.GetButton(inputEventData.GetActionId()))
        {
            hornPressed = false;
        }
    }

    System.Collections.IEnumerator UnsubscribeDumper()
    {
        yield return new WaitForSeconds(1.0f);
        UnloadZoneContainer unloadZoneContainer = dumper.GetComponentInChildren<UnloadZoneContainer>();
        sceneryCargoManager.UnsubscribeToCargoOperations(unloadZoneContainer);
    }

    public bool DumperIsLeaving
    {
        get { return dumperIsLeaving; }
    }

    /// <summary>
    /// Drops the horn, security trigger and check subscriptions, but keeps the zone triggers and
    /// the current dumper.
    /// </summary>
    private void OnRespawn()
    {
        if(_securityZone != null)
        {
            _securityZone.OnTriggerEnterObserver -= SecurityStopDumperFlow;
            _securityZone.OnTriggerExitObserver -= SecurityStartDumperFlow;
        }
        _securityZone = null;
        inputService.UnsubscribeButtonPressed(ReleaseDumper, actionClaxon);
        inputService.UnsubscribeButtonReleased(ReleaseDumper, actionClaxon);

        StopCoroutine("CheckDumper");
        isCheckDumperRunning = false;
    }

    /// <summary>
    /// Stops the coroutines and removes the handlers this class added; the security trigger
    /// handlers are removed inside the loop, once per zone.
    /// </summary>
    public void Dispose()
    {
        StopAllCoroutines();

        foreach (DumperCallZoneDescriptor zone in dumperCallZones)
        {
            RigidBodyObservable trigger = zone.gameObject.GetComponent<RigidBodyObservable>();
            trigger.OnTriggerEnterObserver -= StartDumperFlow;
            trigger.OnTriggerExitObserver -= StopDumperFlow;

            if(_securityZone != null)
            {
                _securityZone.OnTriggerEnterObserver -= SecurityStopDumperFlow;
                _securityZone.OnTriggerExitObserver -= SecurityStartDumperFlow;
            }

        }

        _vehicleService.OnStartSpawn -= OnRespawn;
        miningOperationsService.IsVehiclePoolReady -= SubscribeCallZoneTriggers;

    }

}
