/*
 * A debug tool that toggles wind-tunnel visualisations, one per vehicle, on the PI_DEBUG_WIND
 * button. Injection caches the services and the sibling PhysicEnvironmentService, then subscribes
 * to the orchestrator's scene flow. InitializeInScene registers the button and resets state, and
 * FinalizeInScene removes it. Tunnels are created on the first toggle, each tied to the wind
 * manager and its vehicle's drag force. The Draw methods edit wind settings through GUILayout, so
 * they must run inside OnGUI.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleDynamics;
using Zenject;

class WindDebug : MonoBehaviour, IInitializeInScene, IFinalizeInScene
{
    [SerializeField] WindTunnel windTunnelPrefab;

    IVehicleService vehicleService;
    IInputService inputService;
    PhysicEnvironmentService physicEnvironment;

    int windInput = PIMessageId.PI_DEBUG_WIND;

    public bool isVisible;
    bool init;

    private WindTunnel[] tunnels;

    public Rect screenRect = new Rect(100, 300, 850, 500);

    [Inject]
    private void Inject(IOrchestrator o, IVehicleService v, IInputService i)
    {
        // The environment service is taken from this same GameObject, not from the container.
        physicEnvironment = GetComponent<PhysicEnvironmentService>();
        vehicleService = v;
        inputService = i;
        SubscribeToFlow(o);
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
        orchestrator.SubscribeFinalizeInScene(this);
    }

    public void InitializeInScene()
    {
        inputService.SubscribeButtonPressed(OnWindDebug, windInput);
        isVisible = false;
        init = false; //Needed at the moment because the windtunnel needs the vehicle service initialized
    }

    void CreateWindTunnels()
    {
        var tunnelsList = new List<WindTunnel>();
        foreach (var vehicle in vehicleService)
        {
            // Each tunnel is created as a child of this object, so it follows this object's
            // transform.
            var tunnel = Instantiate(windTunnelPrefab, transform);
            var dragForce = vehicle.GetComponentInVehicle<BaseDragForce>();
            tunnel.dragManager = physicEnvironment.WindManager;
            tunnel.dragTarget = dragForce;

            tunnelsList.Add(tunnel);
        }

        tunnels = tunnelsList.ToArray();
    }

    private void OnWindDebug(InputEventData obj)
    {
        // The first press after InitializeInScene makes the tunnels visible.
        isVisible = !isVisible;

        Refresh();
    }

    void Refresh()
    {
        // Tunnels are built once per InitializeInScene; vehicles spawned after the first toggle
        // get none until init is reset.
        if (!init)
        {
            CreateWindTunnels();
            init = true;
        }
        foreach (var tunnel in tunnels)
            tunnel.gameObject.SetActive(isVisible);
    }

    void DrawSpace()
    {
        // The enum's value is used as the grid index, so the enum's names must line up with values
        // 0, 1 and so on; the grid has two columns.
        physicEnvironment.WindManager.space = (Space)GUILayout.SelectionGrid((int)physicEnvironment.WindManager.space,
            Enum.GetNames(typeof(Space)), 2);
    }

    void DrawVelocity()
    {
        // Each axis is limited to plus or minus MAX_SPEED. The slider returns its value through
        // windSpeed, which the next line writes back.
        RuntimeOnGUIUtils.PrintVector3Slider("Wind Velocity", physicEnvironment.WindManager.mainVelocity,
            -Vector3.one * MAX_SPEED, Vector3.one * MAX_SPEED, out windSpeed);
            physicEnvironment.WindManager.mainVelocity = windSpeed;        
    }

    const float MAX_SPEED = 50;
    void DrawGust()
    {
        GUILayout.Label("Gust Modifier: " + physicEnvironment.WindManager.GustModifier);
    }

    public void FinalizeInScene()
    {
        inputService.UnsubscribeButtonPressed(OnWindDebug, windInput);
    }

    Vector3 windSpeed = Vector3.zero;
}
