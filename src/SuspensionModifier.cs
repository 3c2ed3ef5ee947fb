/*
 * Re-levels a vehicle's dynamic suspensions after its cargo load changes. Setup always collects
 * the suspensions. Only when enabled does it set ignoreEngineState, add a Timing component to host
 * coroutines, and subscribe to the cargo's OnLoadChanged. Each load change runs AdjustNow on every
 * suspension twice, at 2 and 4 seconds after the change.
 */
using MovementEffects;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;

[System.Serializable]
public class SuspensionModifier
{
    public bool enabled = true;

    private VehicleBase vehicleBase;
    private ICargo cargo;

    private VPDynamicSuspension[] dynamicSuspensions;

    private Timing timing;

    public void Setup(VehicleBase vehicle, ICargo cargoQuery)
    {
        vehicleBase = vehicle;
        dynamicSuspensions = vehicle.GetComponentsInChildren<VPDynamicSuspension>();

        // When disabled, cargo stays null, so IsReady fails and UpdateSuspension does nothing.
        if (!enabled)
            return;

        foreach (var ds in dynamicSuspensions)
        {
            ds.ignoreEngineState = true;
        }

        timing = vehicleBase.gameObject.AddComponent<Timing>();
        SetLoad(cargoQuery);
    }

    private void SetLoad(ICargo cargoQuery)
    {
        cargo = cargoQuery;
        cargo.OnLoadChanged += UpdateSuspension;
    }

    public void UpdateSuspension()
    {
        if (!IsReady())
            return;

        // Each call starts its own coroutine, so closely spaced load changes each schedule both
        // adjustment passes.
        timing.StartCoroutine(Co_UpdateSuspensionWait());
    }

    private System.Collections.Generic.IEnumerator<WaitForSeconds> Co_UpdateSuspensionWait()
    {
        yield return new WaitForSeconds(2f);

        foreach (var ds in dynamicSuspensions)
        {
            ds.AdjustNow();
        }

        // A second pass 2 seconds after the first adjusts again once the vehicle has had time to
        // settle.
        yield return new WaitForSeconds(2f);

        foreach (var ds in dynamicSuspensions)
        {
            ds.AdjustNow();
        }
    }

    private bool IsReady()
    {
        return enabled && vehicleBase != null && cargo != null;
    }
}
