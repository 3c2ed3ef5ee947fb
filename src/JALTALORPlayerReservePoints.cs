/*
 * Reserves lane points for the player only while the player finder is within its distance margin.
 * It re-runs CleanReserveBySpeed five seconds after Start and again on each spawn the injected
 * vehicle service reports.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;
using VehicleDynamics;

public class JALTALORPlayerReservePoints : TSPlayerReservePoints
{
    [Inject]
    private ICoroutineService _coroutineService;

    [Inject]
    private IVehicleService _vehicleService;
    protected override void Start()
    {
        manager = FindObjectOfType<TSMainManager>();
        ID = GetInstanceID();
        carBody = GetComponent<Rigidbody>();
        myTransform = transform;
        c = 0.1f * -Physics.gravity.y;
        w = new WaitForSeconds(unReservePointTimeInterval);
        if (carBody == null)
        {
            carBody = GetComponentInParent<Rigidbody>();
        }

        _vehicleService.OnCompletedSpawn += VehicleServiceOnOnCompletedSpawn;
        Invoke("CleanReserveBySpeed", 5);
    }

    private void VehicleServiceOnOnCompletedSpawn()
    {
        CleanReserveBySpeed();
    }

    protected override void ReservePoints()
    {
        // Hands reservation to the base class only while close to the current point.
        if (playerFinder.CurrentDistanceToPoint > playerFinder.DistanceMargin)
            return;

        base.ReservePoints();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribing stops the service from calling into a destroyed object.
        _vehicleService.OnCompletedSpawn -= VehicleServiceOnOnCompletedSpawn;
        StopAllCoroutines();
    }
}
