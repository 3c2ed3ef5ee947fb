/*
 * Switches vehicle wheel friction between a stored original and an icy flat-model friction. While
 * icy, it also pushes the main vehicle with a torque for a set time. Init must run first: it
 * subscribes to spawn completion and caches the main vehicle's wheels, aids, rigidbody and its
 * axle-0 adherence. BadAdherence applies the icy friction and starts a torque coroutine, which
 * restores the original friction when it ends. OriginalAdhenrence restores it at once and stops
 * coroutines.
 */
using System;
using System.Collections.Generic;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Zenject;

[Serializable]
public class PhysicAdherenceManager : MonoBehaviour
{
    [SerializeField]
    public TireFriction icyLateralAdherence = new TireFriction()
    {
        model = TireFriction.Model.Flat,
        settings = new TireFriction.Settings()
        {
            peak = new Vector2(1.5f, 0.6f),
        }
    };
    /// <summary>
    /// Divisor of the torque, so a larger value gives a weaker push. The ESP variant applies when
    /// ESP is both enabled and active.
    /// </summary>
    public float force = 2.2f;
    public float forceWithESP = 2.3f;
    /// <summary>
    /// Seconds the torque coroutine keeps pushing.
    /// </summary>
    public float time = 3;
    public float timeWithESP = 3;

    private TireFriction originalAdherence;
    private bool icy = false;

    private IVehicleService vehicleService;
    IWheels wheels;
    Rigidbody rb;
    IAids aids;

    public void Init(IVehicleService vb)
    {
        vehicleService = vb;
        vehicleService.OnCompletedSpawn += VehicleService_OnCompletedSpawn;
        wheels = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IWheels>();
        aids = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IAids>();
        rb = vehicleService.MainVehicle.GetComponentInVehicle<Rigidbody>();
        int index = wheels.GetWheelIndex(0, WheelPosition.Default);
        originalAdherence = wheels.GetAdherence(index);
    }

    private void VehicleService_OnCompletedSpawn()
    {
        // The icy flag stays set after BadAdherence, so vehicles spawned later get the icy
        // friction and another torque run.
        if (icy)
            BadAdherence();
    }

    public void OriginalAdhenrence()
    {
        icy = false;
        SetAdherence(originalAdherence);
        // Ends any running torque coroutine, which would otherwise keep pushing until its timer
        // ran out.
        StopAllCoroutines();
    }

    public void BadAdherence()
    {
        icy = true;
        SetAdherence(icyLateralAdherence);

        if (aids.IsEspEnabled && aids.IsEspActive)
            StartCoroutine(Co_AddLateralForce(forceWithESP, timeWithESP));
        else
            StartCoroutine(Co_AddLateralForce(force, time));

    }

    void SetAdherence(TireFriction adherence)
    {
        if (adherence == null)
            return;

        // Applies to every vehicle the service enumerates, not only the main one cached in Init.
        foreach (var vehicle in vehicleService)
        {
            var v = ((VehicleDynamics.Vehicle)vehicle.Dynamics).VehicleBase;
            var wheels = vehicle.Dynamics.GetInteriorComponent<IWheels>();
            // For each axle, only the wheel index at the Right position is passed to SetAdherence.
            for (int i = 0; i < wheels.GetNumAxis(); i++)
            {
                var id = wheels.GetWheelIndex(i, WheelPosition.Right);
                wheels.SetAdherence(id, adherence);
            }
        }
    }

    private IEnumerator<WaitForEndOfFrame> Co_AddLateralForce(float forceESP, float timeESP)
    {
        float t = timeESP;
        while (t > 0)
        {
            yield return new WaitForEndOfFrame();
            
            // The torque is about the local form of world down, scaled by mass times speed over
            // the divisor. For example, mass 1000, 36 km/h and force 2.2 give about 16364 each
            // frame.
            rb.AddRelativeTorque(rb.transform.InverseTransformVector(Vector3.down) * (this.rb.mass * vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour() / forceESP));
            // Counts down by frame time, so with time 3 it pushes for roughly three seconds of
            // frames.
            t -= Time.deltaTime;
        }
        // The original friction comes back here, but the icy flag stays true until
        // OriginalAdhenrence is called.
        SetAdherence(originalAdherence);
    }
}
