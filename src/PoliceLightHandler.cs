/*
 * Blinks police lights while the siren button is held and the ignition is on. Zenject injection
 * stores the services and registers with the orchestrator. InitializeInScene then caches
 * renderers, finds the ignition, turns everything off and subscribes to siren and ignition events.
 * The blink coroutine alternates the left and right sides each interval by toggling Light
 * components and two shader float keys on each child MeshRenderer through one shared
 * MaterialPropertyBlock, and it stops once _blinking is cleared.
 */
using TellaDor;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class PoliceLightHandler : MonoBehaviour, IInitializeInScene, IFinalizeInScene
{
    #region Services

    private ICoroutineService coroutineService;
    private IOrchestrator orchestrator;
    private IVehicleService vehicleService;
    private IInputService inputService;
    private ISimulatorModes simMode;
    #endregion Services

    public List<Light> LeftLight;
    public List<Light> RightLight;

    public float BlinkTimeInterval;

    public bool _blinking { get; private set; }

    private const string L_LIGHT_SHADER_KEY = "_R";
    private const string R_LIGHT_SHADER_KEY = "_G";

    private MeshRenderer[] _meshRenderers;
    private IIgnitionController ignitionController;

    private MaterialPropertyBlock _block;

    public bool leftLightOn { get; private set; }

    public bool IsReady { get; private set; }

    [Inject]
    void Inject(IInputService inputService, IVehicleService vehicleService, IOrchestrator orchestrator, ICoroutineService coroutineService, ISimulatorModes modes)
    {
        // Injection is ignored once Init has run, so services and subscriptions are not replaced
        // mid-scene.
        if (IsReady)
            return;

        this.inputService = inputService;
        this.vehicleService = vehicleService;
        this.orchestrator = orchestrator;
        this.coroutineService = coroutineService;
        this.simMode = modes;

        SubscribeToFlow(this.orchestrator);
    }

    public void Init()
    {
        _block = new MaterialPropertyBlock();

        // The true argument includes inactive children, so disabled light meshes are switched as
        // well.
        _meshRenderers = GetComponentsInChildren<MeshRenderer>(true);
        IsReady = true;
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        // Uses the stored field rather than the parameter. Inject assigns the field before calling
        // this method.
        this.orchestrator.SubscribeInitializeInScene(this);
        this.orchestrator.SubscribeFinalizeInScene(this);
    }

    public void InitializeInScene()
    {
        Init();
        ignitionController = GetIgnitionController();

        // TurnOff runs before subscribing so the lights start dark. It depends on the renderers
        // and block that Init just created.
        TurnOff();
        SubscribeToEvents();
        // Handles a siren that is already held when the scene starts, since no press event would
        // fire for it.
        if (HasElectricity() && inputService.GetButton(Buttons.SIREN))
            OnEnableLights(new InputEventData());
    }

    private IIgnitionController GetIgnitionController()
    {
        // In replay mode there is no ignition controller, so HasElectricity stays false and the
        // lights never switch on.
        if (simMode.IsReplayMode())
        {
            return null;
        }

        return vehicleService.MainVehicle.GetComponentInVehicle<IIgnitionController>();
    }

    void SubscribeToEvents()
    {
        inputService.SubscribeButtonPressed(OnEnableLights, Buttons.SIREN);
        inputService.SubscribeButtonReleased(OnDisableLights, Buttons.SIREN);

        if (ignitionController != null)
        {
            ignitionController.OnStatusChanged += OnIgnitionStatusChanged;
        }
    }

    void OnIgnitionStatusChanged(IgnitionState newStatus)
    {
        // Ignition off turns the lights off. Any other state re-enables them, but only if the
        // siren is still held.
        if (newStatus == IgnitionState.Off)
        {
            OnDisableLights(new InputEventData());
        }
        else
        {
            if (inputService.GetButton(Buttons.SIREN))
                OnEnableLights(new InputEventData());
        }
    }

    private void OnEnableLights(InputEventData inputEventData)
    {
        if (!HasElectricity())
            return;

        // The flag prevents a second blink coroutine from starting on repeated presses.
        if (!_blinking)
        {
            _blinking = true;
            coroutineService.StartCoroutine(this, Blink(BlinkTimeInterval));
        }
    }

    private void OnDisableLights(InputEventData inputEventData)
    {
        coroutineService.StopCoroutine(this, Blink(BlinkTimeInterval));
        TurnOff();
    }

    private IEnumerator<float> Blink(float blinkTime)
    {
        // Starts with the left side lit and flips on each pass. With BlinkTimeInterval set to 0.5,
        // each side is lit for 0.5 s out of every 1 s.
        bool currentState = true;

        // The loop exits on its next check after TurnOff or FinalizeInScene clears _blinking.
        while (_blinking)
        {
            SetLights(currentState);
            leftLightOn = currentState;
            
            currentState = !currentState;

            yield return CoroutineUtils.WaitForSeconds(blinkTime);
        }
    }

    private void SetShader(MeshRenderer renderer, string shaderKey, bool status)
    {
        // Reads the renderer's current block first, so values already on it are kept when one key
        // changes.
        renderer.GetPropertyBlock(_block);
        _block.SetFloat(shaderKey, status ? 1f : 0f);
        renderer.SetPropertyBlock(_block);
    }

    public void TurnOff()
    {
        // Clearing the flag also ends a running Blink loop at its next check.
        _blinking = false;

        foreach (var mRender in _meshRenderers)
        {
            SetShader(mRender, L_LIGHT_SHADER_KEY, false);
            SetShader(mRender, R_LIGHT_SHADER_KEY, false);
        }

        foreach (var l in LeftLight)
        {
            l.enabled = false;
        }

        foreach (var r in RightLight)
        {
            r.enabled = false;
        }
    }

    public void SetLights(bool left)
    {
        foreach (var mRender in _meshRenderers)
        {
            SetShader(mRender, L_LIGHT_SHADER_KEY, left);
            // The two sides always receive opposite values, so one side is lit while the other is
            // dark.
            SetShader(mRender, R_LIGHT_SHADER_KEY, !left);
        }

        foreach (var l in LeftLight)
        {
            l.enabled = left;
        }

        foreach (var r in RightLight)
        {
            r.enabled = !left;
        }
    }

    private bool HasElectricity()
    {
        // A missing ignition controller counts as having no power.
        return (ignitionController != null) && (ignitionController.Status != IgnitionState.Off);
    }

    public void FinalizeInScene()
    {
        inputService.UnsubscribeButtonPressed(OnEnableLights, Buttons.SIREN);
        inputService.UnsubscribeButtonReleased(OnDisableLights, Buttons.SIREN);

        if (ignitionController != null)
        {
            ignitionController.OnStatusChanged -= OnIgnitionStatusChanged;
        }

        _blinking = false;
        coroutineService.StopCoroutine(this, Blink(BlinkTimeInterval));

        // Init can recreate the block later, but the light lists stay empty until they are filled
        // again.
        LeftLight.Clear();
        RightLight.Clear();

        _block.Clear();
        _block = null;
    }
}
