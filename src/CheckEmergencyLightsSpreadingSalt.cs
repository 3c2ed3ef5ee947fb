/*
 * Raises a PlayMaker event when the plow's salt spreader is on with a positive rate while the
 * vehicle moves faster than minVehicleSpeed and the emergency and rotary lights are not both on.
 * PostInject stores the services and subscribes to vehicle readiness, and the ready callback
 * fetches the plow. OnUpdate waits for the plow and the deformable surface environment before
 * checking anything. Any failed condition re-arms _reportedAvailable, so one event is sent per
 * uninterrupted infraction.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using EnvironmentService = TellaDor.Services.EnvironmentService;

/// <summary>
/// Checks if the vehicle has the emergency lights on when spreading salt
/// </summary>
[ActionCategory("Snowplow Infractions")]
[Tooltip("Gets feedback when salt is being spread without emergency lights")]
public class CheckEmergencyLightsSpreadingSalt : FsmStateAction
{
    [Tooltip("Where to send the event.")]
    public FsmEventTarget eventTarget;

    [Tooltip("Vehicle speed.")]
    public FsmFloat vehicleSpeed;

    [Tooltip("Minimum vehicle speed to consider infringement.")]
    public float minVehicleSpeed;

    [RequiredField]
    [Tooltip("The event to send when there is a infraction.")]
    public FsmEvent sendInfractionEvent;

    private IVehicleService _vehicleService;

    private EnvironmentService.IEnvironmentComponents _environmentComponents;

    private IVehicleLightsController _vehicleLightsController;
   
    private ISnowPlow _snowPlow;

    /// <summary>
    /// Armed at injection, cleared once an event is sent, and re-armed whenever spreading stops,
    /// the speed drops or both lights come on.
    /// </summary>
    private bool _reportedAvailable;
    
    [Zenject.Inject]
    public void PostInject(IVehicleService vehicleService, EnvironmentService.IEnvironmentComponents environmentComponents, IVehicleLightsController vehicleLightsController)
    {
        _vehicleService = vehicleService;
        _environmentComponents = environmentComponents;
        _vehicleLightsController = vehicleLightsController;
        vehicleService.SubscribeVehicleReady(onServiceReady);      
        _reportedAvailable = true;
    }

    void onServiceReady()
    {
        _snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }


    public override void OnUpdate()
    {
        // The deformable surface is required here as well, even though no snow check follows;
        // while either object is missing the flag keeps its last value.
        if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
        {
            return;
        }
        
        if(!IsSpreadingSalt())
        {
            _reportedAvailable = true;
            return;
        }
        
        if (!HasEnoughSpeed())
        {
            _reportedAvailable = true;
            return;
        }
        
        if (AreEmergencyLightsOn())
        {
            _reportedAvailable = true;
            return;
        }
        ReportInfringement();
    }

    private bool AreEmergencyLightsOn()
    {
        // Needs both lights; either light on by itself still leads to a report.
        return _vehicleLightsController.GetLightStatus(VehicleLightsController.LightID.Emergency) &&
               _vehicleLightsController.GetLightStatus(VehicleLightsController.LightID.Rotary);
    }

    private bool HasEnoughSpeed()
    {
        return vehicleSpeed.Value > minVehicleSpeed;
    }

    private bool IsSpreadingSalt()
    {
        // A spreader that is switched on with a rate of 0 does not count as spreading.
        return _snowPlow.SaltSpreader.IsOn && _snowPlow.SaltSpreader.SpreadRate > 0f;
    }

    private void ReportInfringement()
    {
        // Keeps the event from being sent every frame while the infraction lasts.
        if (_reportedAvailable)
        {
            Fsm.Event(eventTarget, sendInfractionEvent);
            _reportedAvailable = false;
        }
    }
}
