/*
 * Raises a PlayMaker event when the snowplow blade is cutting into snow while the vehicle moves
 * above a speed threshold and the emergency and rotary lights are not both on. Zenject calls
 * PostInject, which stores the services and subscribes to vehicle readiness; the ready callback
 * fetches the plow, and until then OnUpdate does nothing. Each frame OnUpdate checks the
 * conditions in turn, and any condition that fails re-arms reporting, so one event is sent per
 * continuous stretch of infraction.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using EnvironmentService = TellaDor.Services.EnvironmentService;

[ActionCategory("Snowplow Infractions")]
[Tooltip("Gets feedback when snow is being removed without emergency lights")]
public class CheckEmergencyLightsRemovingSnow : FsmStateAction
{
    [Tooltip("Where to send the event.")]
    public FsmEventTarget eventTarget;

    [Tooltip("Vehicle speed.")]
    public FsmFloat vehicleSpeed;
    
    [Tooltip("Negligible Hdif.")]
    public float negligibleHDif;

    [Tooltip("Minimum vehicle speed to consider infringement.")]
    public float minVehicleSpeed;

    [RequiredField]
    [Tooltip("The event to send when there is a infraction.")]
    public FsmEvent sendInfractionEvent;

    [Tooltip("Time needed to confirm that snow is not being removed.")]
    public float confirmationTime;
    
    private IVehicleService _vehicleService;

    private EnvironmentService.IEnvironmentComponents _environmentComponents;

    private IVehicleLightsController _vehicleLightsController;
   
    private ISnowPlow _snowPlow;

    /// <summary>
    /// True when the next infraction may be reported. It starts armed after injection, is cleared
    /// after an event is sent, and is set again whenever any condition clears.
    /// </summary>
    private bool _reportedAvailable;

    /// <summary>
    /// Set while a blade reports positive affected height. When the height then falls to zero or
    /// below, that moment starts the confirmation timer.
    /// </summary>
    private bool _saveAffectedHeight;

    /// <summary>
    /// Time.time of the last drop of blade height to zero. It starts at 0, so at startup the
    /// confirmation window has normally already elapsed.
    /// </summary>
    private float _possibleFalsePositiveTime;

    [Zenject.Inject]
    public void PostInject(IVehicleService vehicleService, IDataBusService dataBusService, EnvironmentService.IEnvironmentComponents environmentComponents, IVehicleLightsController vehicleLightsController)
    {
        _vehicleService = vehicleService;
        _environmentComponents = environmentComponents;
        _vehicleLightsController = vehicleLightsController;
        // The plow only exists once the main vehicle is ready, so it is fetched in the callback
        // rather than here.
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
        // Returns without touching _reportedAvailable, so the flag keeps its last value until both
        // the environment and the plow exist.
        if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
        {
            return;
        }
        
        if(!IsSnowy())
        {
            _reportedAvailable = true;
            return;
        }
        
        if (!HasEnoughSpeed())
        {
            _reportedAvailable = true;
            return;
        }
        
        if (!IsShovelLowerThanTheSnow())
        {
            _reportedAvailable = true;
            return;
        }

        if (AreEmergencyLightsOn())
        {
            _reportedAvailable = true;
            return;
        }
        // Reached only when there is snow, the speed is high enough, a blade is cutting and the
        // lights check has failed.
        ReportInfringement();
    }

    private bool AreEmergencyLightsOn()
    {
        // Both lights must be on; emergency lights on with the rotary off still counts as an
        // infraction.
        return _vehicleLightsController.GetLightStatus(VehicleLightsController.LightID.Emergency) &&
               _vehicleLightsController.GetLightStatus(VehicleLightsController.LightID.Rotary);
    }

    private bool HasEnoughSpeed()
    {
        // The comparison is strict, so a speed exactly equal to minVehicleSpeed is not enough.
        return vehicleSpeed.Value > minVehicleSpeed;
    }

    private bool IsSnowy()
    {
        // With deformation disabled, snow is treated as absent whatever the thickness setting.
        if (!_environmentComponents.DeformableSurfaceEnvironment.EnableDeformation)
        {
            return false;
        }
        
        return !_environmentComponents.DeformableSurfaceEnvironment.ThicknessSnowDefault.Equals(TellaDor.Services.EnvironmentService.ThicknessSnowMode.Snow0);
    }

    private bool IsShovelLowerThanTheSnow()
    {
        // Takes the higher of the two blade heights.
        float affectedHeight = _snowPlow.LeftBlade.AffectedHeight;

        if (_snowPlow.RightBlade.AffectedHeight > affectedHeight)
        {
            affectedHeight = _snowPlow.RightBlade.AffectedHeight;
        }
        float snowRemovedHeight = 0;
        if (affectedHeight > 0)
        {
            _saveAffectedHeight = true;
        }

        if (_saveAffectedHeight && affectedHeight <= 0)
        {
            _possibleFalsePositiveTime = Time.time;
            _saveAffectedHeight = false;
        }
        
        // Heights are ignored until confirmationTime has passed since the last drop to zero.
        // Example with confirmationTime 2 and negligibleHDif 0.1: the height falls to 0 at t=10
        // and rises to 0.5 at t=11, which gives false; at t=12.5 the 0.5 is used and the method
        // returns true.
        if (Time.time - _possibleFalsePositiveTime > confirmationTime)
        {
            snowRemovedHeight = affectedHeight;
        }
 
        // Inside the window snowRemovedHeight stays 0, so the result is false whenever
        // negligibleHDif is zero or positive.
        return snowRemovedHeight > negligibleHDif;
    }
  
    public override void OnExit()
    {
        base.OnExit();
    }

    private void ReportInfringement()
    {
        // Sends at most once until some condition clears and OnUpdate re-arms the flag.
        if (_reportedAvailable)
        {
            Fsm.Event(eventTarget, sendInfractionEvent);
            _reportedAvailable = false;
        }
    }
}
