/*
 * Shows a rear-view environment camera while Reverse is pressed last and hides it after Neutral or
 * Drive. Init subscribes the same handler to all three buttons, and Shutdown removes those
 * subscriptions. The camera is taken from the main logic camera's environment list only once the
 * camera service reports ready. Until then, button presses are ignored. In VR, Init destroys the
 * component before subscribing anything.
 */
using TellaDor.Services;
using TellaDor.Services.VR;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.ComponentBasedModel;
using Zenject;

/// <summary>
/// Clase para controlar camara en la marcha atras. Depende de la camara principal del AWS -> todas las funciones de la camara deben ir dentro de ese servicio
/// </summary>
public class RearGearCameraController : BaseVehicleComponent
{
    /// <summary>
    /// Index into the main logic camera's EnvironmentCameras list.
    /// </summary>
    [SerializeField]
    private int _rearCameraIndex;

    private GenericGearBox _gearbox;

    [Inject]
    private IAWSCameraService _cameraService;

    [Inject]
    private IInputService _input;

    [Inject]
    private IGlobalVRService _vrService;

    
    private Camera _rearCamera;

    public override void InjectDependencies(IContainer container)
    {
        base.InjectDependencies(container);
        _gearbox = container.GetVehicleComponent<GenericGearBox>();
    }

    private void OnRearGear(InputEventData obj)
    {
        if (_rearCamera != null)
        {        
            // All three buttons share this handler, and only Reverse switches the camera on.
            bool activated = obj.GetActionId() == (int)FixedButtons.Reverse;
            _rearCamera.gameObject.SetActive(activated);
        }
    }

    public override void Init()
    {
        if (_vrService.IsVR())
        {
            // Returning here keeps the input and camera-service subscriptions from being made.
            Destroy(this);
            return;
        }

        _input.SubscribeButtonPressed(OnRearGear, (int)FixedButtons.Reverse);
        _input.SubscribeButtonPressed(OnRearGear, (int)FixedButtons.Neutral);
        _input.SubscribeButtonPressed(OnRearGear, (int)FixedButtons.Drive);

        _cameraService.OnServiceReady += OnCameraServiceReady;
    }

    void OnCameraServiceReady(IService service)
    {
        // The camera starts hidden until the next gear button press.
        _rearCamera = _cameraService.MainLogicCamera.EnvironmentCameras[_rearCameraIndex];
        _rearCamera.gameObject.SetActive(false);
    }

    public override void Shutdown()
    {
        _input.UnsubscribeButtonPressed(OnRearGear, (int)FixedButtons.Reverse);
        _input.UnsubscribeButtonPressed(OnRearGear, (int)FixedButtons.Neutral);
        _input.UnsubscribeButtonPressed(OnRearGear, (int)FixedButtons.Drive);

        _cameraService.OnServiceReady -= OnCameraServiceReady;
    }
}
