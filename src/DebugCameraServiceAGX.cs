using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TellaDor;
using TellaDor.Common;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using UnityEngine.XR;
using VehicleDynamics;
using Zenject;

// This services regulate all the main cameras that are in the scenes AGX, making
// the correct configuration according to the user's device

public class DebugCameraServiceAGX : MonoBehaviour, IAWSCameraService
{

    /// <summary>
    /// Filled by Zenject. FindMainVehicle dereferences it, so InitializeInScene must run after
    /// injection.
    /// </summary>
    [Inject]
    private IVehicleService vehicleService;
    /// <summary>
    /// Index 0 is the camera kept in VR and all others are disabled there. An empty list skips the
    /// loop.
    /// </summary>
    public List<Camera> cameraList;
    public Transform MainCamera => null;

    public ILogicCamera MainLogicCamera { get; private set; }

    public GameObject CurrentPivot { get; private set; }

    public string ServiceName => "DebugCameraServiceAGX";

    public bool IsServiceReady { get; private set; }

    public event CameraPivotChanged OnCameraPivotChanged;
    public event LogicCameraCreated OnCameraCreated;
    public event CeilingChanged OnCeilingChanged;
    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    public void ChangeBehaviour(CAMERA_BEHAVIOUR behaviour, GameObject target, Pivot pivot)
    {
    }

    public void ChangeBehaviour(ICameraBehaviourData behaviourData, GameObject target, Pivot pivot)
    {
    }

    public void EnableCameras(bool enable)
    {
    }

    public void EnablePassengerCamera(bool enable)
    {
    }

    public void EnableCamerasWithLayer(bool enable, string layer)
    {
    }

    public void OnBreathalyerLevel(BreathalyzerLevel level)
    {
    }

    public void OnTirednessLevel(TirednessLevel level)
    {
    }

    public void OnNextBreathalyerLevel(bool nextLevel)
    {
    }

    public void OnNextTirednessLevel(bool nextLevel)
    {
    }

    public void FinalizeInScene()
    {
    }

    /// <summary>
    /// Readiness is flagged and OnServiceReady raised only after the camera setup above has run.
    /// </summary>
    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        // Add main camera in vehicle
        TransformUtils.AddChild(FindMainVehicle(), this.gameObject.transform);

        // Eliminate all VPCameraControllers
        DestroyOtherCameraController();

        // Deactivate TPS, FPS, and other AWSCameras
        DeactivateOtherCameras();

        // enabled main camera if is VR
        if (IsVR())
        {
            for(int i = 0; i < cameraList.Count; i++)
            {
                if (i == 0)
                {
                    // Full-screen viewport, whatever rect it had before.
                    cameraList[i].rect = new Rect(0f, 0f, 1f, 1f);
                    cameraList[i].enabled = true;
                }
                else
                {
                    cameraList[i].enabled = false;
                }
            }
        }

        IsServiceReady = true;
        if (ObjectUtil.IsNotNull(OnServiceReady))
            OnServiceReady(this);
    }

    public Pivot NextPivot(PIVOT_TYPE pType)
    {
        return null;
    }

    public void OnExerciseEndInScene()
    {
    }

    private void DestroyOtherCameraController()
    {
        VehiclePhysics.VPCameraController[] cameraControllersInScene = FindObjectsOfType<VehiclePhysics.VPCameraController>();
        // Destroys each controller's whole GameObject, not just the component. The warning counts
        // every controller found.
        cameraControllersInScene.Where(controller => controller != this.gameObject.GetComponent<DebugCameraServiceAGX>()).ToList().ForEach(controller => Destroy(controller.gameObject));
        Debug.LogWarning(cameraControllersInScene.Length + " cameras has been destroyed by DebugCameraServiceAGX");
    }

    private void DeactivateOtherCameras()
    {
        // Only cameras tagged Vehicle_AGX stay active, so this service's own cameras need that tag
        // to survive. Cameras are turned off through their GameObject.
        FindObjectsOfType<Camera>().Where(camera => camera.gameObject.tag != "Vehicle_AGX").ToList().ForEach(camera => camera.gameObject.SetActive(false));
    }
    private Transform FindMainVehicle()
    {
        return vehicleService.MainVehicle.Model3D.transform;
    }

    private void Update()
    {
        if (IsVR())
        {
            // Offset in the parent's local space: 0.65 down and 0.8 forward. It is reapplied every
            // frame, so any other movement of this object is overwritten.
            this.gameObject.transform.localPosition = new Vector3(0f, -0.65f, 0.8f);
        }
        else
        {
            this.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
    }

    public bool IsVR()
    {
        return XRDevice.isPresent;
    }

    public void SetDrivingBehaviour()
    {
    }

    public void ChangeExternalCamera(int posCamera)
    {
    }
}
