/*
 * Base for PlayMaker actions that use the global audio service. Injection stores the services and
 * subscribes for vehicle readiness, which caches the vehicle model and dynamics. StopEvent stops
 * an event and nulls the caller's reference.
 */
using HutongGames.PlayMaker;
using TellaDor.Services.Audio;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class WwiseAudioStateActionBase : FsmStateAction
{
    protected IGlobalAudioService _globalAudioService;
    protected IVehicleService _vehicleService;
    protected GameObject _model3D;
    protected IVehicle _vehicle;
    
    [Inject]
    private void Construct(IGlobalAudioService globalAudioService, IVehicleService vehicleService)
    {
        _globalAudioService = globalAudioService;
        _vehicleService = vehicleService;
        // Derived actions extend OnServiceReady and must call the base so that _model3D and
        // _vehicle are set.
        _vehicleService.SubscribeVehicleReady(OnServiceReady);
    }
    /// <summary>
    /// Null-safe; clearing the reference lets a later call start a fresh event.
    /// </summary>
    protected void StopEvent(ref PlayingAudioId audioId)
    {
        if (audioId == null)
        {
            return;
        }

        _globalAudioService.StopEvent(audioId);
        audioId = null;
    }

    protected virtual void OnServiceReady()
    {
        _model3D = _vehicleService.MainVehicle.Model3D;
        _vehicle = _vehicleService.MainVehicle.Dynamics;
    }
}
