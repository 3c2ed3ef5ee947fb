/*
 * Raises a PlayMaker event when the plow blade is lowered, outside floating mode, while the
 * vehicle's perception reports expansion joint entities. PostInject stores the services and
 * subscribes to vehicle readiness, and the ready callback caches both the perception controller
 * and the plow. A single event is sent per contact, and reporting is re-armed when the blade
 * rises, floating mode is entered or no joint is perceived.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using EnvironmentService = TellaDor.Services.EnvironmentService;

/// <summary>
/// Checks if the vehicle is going over any of the expansion joints of a bridge
/// </summary>
[Tooltip("Gets feedback when hitting the expansion joints ")]
[ActionCategory("Snowplow Infractions")]
public class CheckExpansionJoints : FsmStateAction
{
    [Tooltip("Where to send the event.")]
    public FsmEventTarget eventTarget;
    
    [RequiredField]
    [Tooltip("The event to send when there is a infraction.")]
    public FsmEvent sendInfractionEvent;

    /// <summary>
    /// Lift values below this count as the blade being down; a lift exactly equal to it counts as
    /// raised.
    /// </summary>
    [Tooltip("Negligible shovel height")]
    public float negligibleShovelHeight;
    
    private IVehicleService _vehicleService;
    
    private IVehiclePerceptionController _vehiclePerception;

    private EnvironmentService.IEnvironmentComponents _environmentComponents;
   
    private bool _reportedAvailable;

    private ISnowPlow _snowPlow;
    
    [Zenject.Inject]
    public void PostInject(IVehicleService vehicleService, EnvironmentService.IEnvironmentComponents environmentComponents)
    {
        _vehicleService = vehicleService;
        _environmentComponents = environmentComponents;
        _vehicleService.SubscribeVehicleReady(onServiceReady);
        _reportedAvailable = true;
    }

    void onServiceReady()
    {
        // Cached in the same callback as the plow, which OnUpdate relies on when it checks only
        // the plow for null.
        _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
        _snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
    }

    public override void OnEnter()
    {
        
        base.OnEnter();
    }
    
    public override void OnUpdate()
    {
        if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
        {
            return;
        }

        // In floating mode no check is made, whatever the blade height.
        if (HasFloatingMode())
        {
            _reportedAvailable = true;
            return;
        }

        if (!IsShovelDown())
        {
            _reportedAvailable = true;
            return;
        }

        CheckInfraction();
    }

    private bool HasFloatingMode()
    {
        return _snowPlow.IsInFloatingMode;
    }

    private bool IsShovelDown()
    {
        return _snowPlow.Lift < negligibleShovelHeight;
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    private void CheckInfraction()
    {
        // Because the else branch re-arms the flag, driving over two separate joints gives two
        // events, provided at least one frame without joint entities lies between them.
        if (_vehiclePerception.HasExpansionJointEntities)
        {
            if (_reportedAvailable)
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
                _reportedAvailable = false;
            }
        }
        else
        {
            _reportedAvailable = true;
        }
    }
}
