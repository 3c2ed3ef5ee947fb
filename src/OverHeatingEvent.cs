/*
 * Shows and hides a smoke particle effect attached to a vehicle. Init must run first to supply the
 * descriptor, the vehicle transform and the creation service. The first FireSmokeEvent asks the
 * service for the prefab and plays the smoke once OnNetSpawn receives the object. Later calls
 * reuse that object. StopSmokeEvent does nothing until the particles exist.
 */
using UnityEngine;
using TellaDor.Services;

public class OverHeatingEvent {

    private OverHeatSmokeDescriptor descriptor;
    private GameObject smokeParticlesGO;
    private ParticleSystem smokeParticles;
    private Transform vehicleT;

    private IGameObjectCreationService _gameObjectCreationService;

    public OverHeatingEvent()
    {
    }

    public void Init(OverHeatSmokeDescriptor d, Transform vehicleTransform, IGameObjectCreationService gameObjectCreationService)
    {
        descriptor = d;
        vehicleT = vehicleTransform;

        _gameObjectCreationService = gameObjectCreationService;
    }

    public void FireSmokeEvent()
    {
        // Without a descriptor, which is the case before Init runs, no smoke is created.
        if (ObjectUtil.IsNull(descriptor))
            return;

        // smokeParticlesGO is assigned only in OnNetSpawn, so this branch keeps requesting
        // creation until that callback has run.
        if (ObjectUtil.IsNull(smokeParticlesGO))
        {
            _gameObjectCreationService.NetCreate(descriptor.smokePrefab, OnNetSpawn);
        }
        else
        {           
            LaunchParticles();
        }
    }

    private void OnNetSpawn(GameObject gameObject)
    {
        smokeParticlesGO = gameObject;
        // Parenting to the vehicle makes the descriptor's smokePosition relative to the vehicle.
        smokeParticlesGO.transform.parent = vehicleT;
        smokeParticlesGO.transform.localPosition = descriptor.smokePosition;
        smokeParticles = smokeParticlesGO.GetComponentInChildren<ParticleSystem>();

        LaunchParticles();
    }

    private void LaunchParticles()
    {        
        var smoke = smokeParticles.emission;
        smoke.enabled = true;
        // Simulate with its default restart argument rewinds the system to time zero before Play.
        smokeParticles.Simulate(0f);
        smokeParticles.Play();
    }

    public void StopSmokeEvent()
    {
        if (ObjectUtil.IsNull(smokeParticles))
            return;
        
        if (ObjectUtil.IsNull(descriptor))
            return;
        
        smokeParticles.Stop();
        // Emission is switched off here and switched back on in LaunchParticles.
        var smoke = smokeParticles.emission;
        smoke.enabled = false;
    }
}
