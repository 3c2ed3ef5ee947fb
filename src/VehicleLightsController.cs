/*
 * Each frame, Update recomputes an on/off status for every light group from its input button, the
 * brake or the gear, and forces disabled groups off. It then switches every Light of each group,
 * gating the emergency and turn-signal groups with a shared blink phase. Nothing runs until the
 * vehicle service calls OnVehicleReady, which takes the input and gearbox components, maps each
 * LightID to its descriptor array and sets every status to false. Only then does IsReady become
 * true and OnReady fire.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;

/// <summary>
/// The lights of the user vehicle (those of its lights descriptor). Each frame every light follows what switches it:
/// its light switch (side lights, dipped and full beams, fog lights, hazard lights, rotating lights, work lights, turn
/// signals), the brake (brake lights) or the reverse gear (reversing lights); the hazard lights and the turn signals
/// blink. A light that is disabled (a lights breakdown) stays off. It is ready, and tells so, once the vehicle is.
/// </summary>
public class VehicleLightsController : MonoBehaviour, IVehicleLightsController
{
    /// <summary>
    /// The order counts: Update treats every value from LeftBlinker onward as blinking, so a steady
    /// light must be declared before LeftBlinker.
    /// </summary>
    public enum LightID
    {
        SideLight,
        DippedBeam,
        FullBeam,
        FrontFog,
        RearFog,
        Emergency,
        Brake,
        RearGear,
        Rotary,
        FrontWorkLight,
        BackWorkLight,
        LeftBlinker,
        RightBlinker
    }

    /// <summary>
    /// Length in seconds of a whole blink cycle; blinking lights are on during its first half.
    /// </summary>
    [SerializeField] private float blinkPeriod = 1f;

    /// <summary>
    /// Input action ids that switch each light. Brake and RearGear are absent because Update sets
    /// them from the vehicle.
    /// </summary>
    private readonly Dictionary<LightID, int> switches = new Dictionary<LightID, int>
    {
        { LightID.SideLight, RewiredActions.Lights_Sidelight },
        { LightID.DippedBeam, RewiredActions.Lights_Dipped_Beam_Headlights },
        { LightID.FullBeam, RewiredActions.Lights_Full_Beam_Headlights },
        { LightID.FrontFog, RewiredActions.Lights_Front_Fog_Lamps },
        { LightID.RearFog, RewiredActions.Lights_Rear_Fog_Lamps },
        { LightID.Emergency, RewiredActions.Lights_Emergency_Lights },
        { LightID.Rotary, RewiredActions.Lights_RotaryLights },
        { LightID.FrontWorkLight, RewiredActions.Lights_FrontWorkLights },
        { LightID.BackWorkLight, RewiredActions.Lights_BackWorkLights },
        { LightID.LeftBlinker, RewiredActions.Lights_Turn_Left_Signal },
        { LightID.RightBlinker, RewiredActions.Lights_Turn_Right_Signal }
    };

    /// <summary>
    /// Status after disabling is applied; it holds a key for every LightID once the vehicle is
    /// ready.
    /// </summary>
    private readonly Dictionary<LightID, bool> status = new Dictionary<LightID, bool>();
    /// <summary>
    /// Lights forced off whatever their switch says, kept until re-enabled.
    /// </summary>
    private readonly HashSet<LightID> disabled = new HashSet<LightID>();
    private readonly Dictionary<LightID, Light[]> lights = new Dictionary<LightID, Light[]>();

    private IInputService inputService;
    private IVehicleService vehicleService;
    private IVehicleInput vehicleInput;
    private IGearbox gearbox;

    public event Action OnReady;

    public bool IsReady { get; private set; }

    [Inject]
    private void Construct(IInputService inputService, IVehicleService vehicleService)
    {
        this.inputService = inputService;
        this.vehicleService = vehicleService;
        vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    private void OnVehicleReady()
    {
        IVehicle vehicle = vehicleService.MainVehicle.Dynamics;
        vehicleInput = vehicle.GetInteriorComponent<IVehicleInput>();
        gearbox = vehicle.GetInteriorComponent<IGearbox>();

        // The search includes inactive children; the arrays are read once here, so later changes
        // to the descriptor are not seen.
        VehicleLightsDescriptor descriptor = vehicleService.MainVehicle.Model3D.GetComponentInChildren<VehicleLightsDescriptor>(true);
        lights[LightID.SideLight] = descriptor.PositionLights;
        lights[LightID.DippedBeam] = descriptor.BeamLights;
        lights[LightID.FullBeam] = descriptor.FullBeamLights;
        lights[LightID.FrontFog] = descriptor.FrontFogLights;
        lights[LightID.RearFog] = descriptor.RearFogLights;
        lights[LightID.Emergency] = descriptor.RearEmergencyLights;
        lights[LightID.Brake] = descriptor.BrakeLights;
        lights[LightID.RearGear] = descriptor.RearGearLights;
        lights[LightID.Rotary] = descriptor.RotatingLights;
        lights[LightID.FrontWorkLight] = descriptor.FrontWorkLights;
        lights[LightID.BackWorkLight] = descriptor.BackWorkLights;
        lights[LightID.LeftBlinker] = descriptor.LeftBlinkerLights;
        lights[LightID.RightBlinker] = descriptor.RightBlinkerLights;

        // Every enum value gets a key, so the lookups in GetLightStatus and Update never miss.
        foreach (LightID light in Enum.GetValues(typeof(LightID)))
        {
            status[light] = false;
        }

        IsReady = true;
        OnReady?.Invoke();
    }

    public bool GetLightStatus(LightID light)
    {
        // Returns false before the vehicle is ready, when the status dictionary is still empty.
        return IsReady && status[light];
    }

    /// <summary>
    /// Takes effect on the next Update, since SetStatus checks the disabled set every frame;
    /// repeating a call changes nothing.
    /// </summary>
    public void SetLightEnabled(LightID light, bool enabled)
    {
        if (enabled)
        {
            disabled.Remove(light);
        }
        else
        {
            disabled.Add(light);
        }
    }

    private void Update()
    {
        if (!IsReady)
        {
            return;
        }

        foreach (KeyValuePair<LightID, int> lightSwitch in switches)
        {
            // The button's held state is read every frame, so a light stays on only while its
            // action reports pressed.
            SetStatus(lightSwitch.Key, inputService.GetButton(lightSwitch.Value));
        }
        // Without an input component the brake lights stay off.
        SetStatus(LightID.Brake, vehicleInput != null && vehicleInput.IsBraking());
        // A negative gear counts as reverse; without a gearbox the reversing lights stay off.
        SetStatus(LightID.RearGear, gearbox != null && gearbox.Gear() < 0);

        // With blinkPeriod 1, Time.time 2.3 gives 0.3 < 0.5, so blinking lights are on; 2.7 gives
        // 0.7, so they are off.
        bool blinkOn = Time.time % blinkPeriod < blinkPeriod * 0.5f;
        foreach (KeyValuePair<LightID, Light[]> group in lights)
        {
            // && binds tighter than ||: a light is on when its status is on and either it is
            // steady (not Emergency, and before LeftBlinker) or the blink phase is on.
            bool on = status[group.Key] && (group.Key != LightID.Emergency && group.Key < LightID.LeftBlinker || blinkOn);
            foreach (Light light in group.Value)
            {
                light.enabled = on;
            }
        }
    }

    private void SetStatus(LightID light, bool on)
    {
        // A disabled light always gets false here, so GetLightStatus also reports it off.
        status[light] = on && !disabled.Contains(light);
    }
}
