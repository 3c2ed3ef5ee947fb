/*
 * Draws IMGUI debug buttons that send camera commands to a PIPO camera service, aimed at PI or PO.
 * A toggle button switches every command to the clone target instead. Free-camera commands need
 * the main vehicle's model, which is cached once the vehicle service is ready. The service itself
 * is a public field, so it must be assigned from outside this class.
 */
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class DebugPIButtons : MonoBehaviour
{
    /// <summary>
    /// Not set by ResolveDependencies; it must be assigned before any button is pressed.
    /// </summary>
    public IAWSPIPOCameraService POCameraService;

    /// <summary>
    /// Null until the vehicle service is ready; until then the free-camera buttons do nothing.
    /// </summary>
    private GameObject vehicleGO;
    private bool clone = false;

    private IVehicleService _vehicleService;

    [Inject]
    private void ResolveDependencies(IVehicleService vehicleService)
    {
        _vehicleService = vehicleService;

        if (_vehicleService.IsServiceReady)
        {
            vehicleGO = _vehicleService.MainVehicle.Model3D;
        }
        else
        {
            _vehicleService.OnServiceReady += HandleOnServiceReady;
        }
    }

    void HandleOnServiceReady(IService service)
    {
        _vehicleService.OnServiceReady -= HandleOnServiceReady;
        vehicleGO = _vehicleService.MainVehicle.Model3D;
    }

    void OnGUI()
    {
        // The label shows the current state: "Clone in PO" when on, "None" when off.
        if (GUI.Button(new Rect(0, 0, 200, 32), (clone ? "Clone in PO" : "None")))
        {
            clone = !clone;
        }

        // The PI buttons fill the left column from y 32 to 128, 32 px high; the remote driving
        // variant sits at x 200 beside the local one.
        if (GUI.Button(new Rect(0, 32, 200, 32), "Instructor PI"))
        {
            POCameraService.NextLocalExternalCamera(clone ? APPLY_ON_CAMERA.CLONE_IN_POS : APPLY_ON_CAMERA.PI);
        }

        if (GUI.Button(new Rect(0, 64, 200, 32), "Student PI"))
        {
            POCameraService.NextRemoteExternalCamera(clone ? APPLY_ON_CAMERA.CLONE_IN_POS : APPLY_ON_CAMERA.PI);
        }

        if (GUI.Button(new Rect(0, 96, 200, 32), "Driving PI"))
        {
            POCameraService.ChangeToLocalDrivingCamera(clone ? APPLY_ON_CAMERA.CLONE_IN_POS : APPLY_ON_CAMERA.PI);
        }

        if (GUI.Button(new Rect(200, 96, 200, 32), "Driving Student PI"))
        {
            POCameraService.ChangeToRemoteDrivingCamera(clone ? APPLY_ON_CAMERA.CLONE_IN_POS : APPLY_ON_CAMERA.PI);
        }

        // The free camera is activated around the vehicle model, so clicks are ignored while it is
        // null.
        if (GUI.Button(new Rect(0, 128, 200, 32), "FreeCam PI"))
        {
            if(vehicleGO != null)
                POCameraService.ActivateFreeCamera(clone ? APPLY_ON_CAMERA.CLONE_IN_POS : APPLY_ON_CAMERA.PI, vehicleGO);
        }

        // The PO buttons start at y 160; the -6 and -16 offsets place the last two rows at 218 and
        // 240.
        if (GUI.Button(new Rect(0, 128+32, 200, 32), "Instructor PO"))
        {
            POCameraService.NextLocalExternalCamera(clone ? APPLY_ON_CAMERA.CLONE_IN_POS : APPLY_ON_CAMERA.PO);
        }

        if (GUI.Button(new Rect(0, 128 + (32 * 2), 200, 32), "Student PO"))
        {
            POCameraService.NextRemoteExternalCamera(clone ? APPLY_ON_CAMERA.CLONE_IN_POS : APPLY_ON_CAMERA.PO);
        }

        if (GUI.Button(new Rect(0, 128 + (32 * 3) - 6, 200, 32), "Driving PO"))
        {
            POCameraService.ChangeToLocalDrivingCamera(clone ? APPLY_ON_CAMERA.CLONE_IN_POS : APPLY_ON_CAMERA.PO);
        }

        if (GUI.Button(new Rect(200, 128 + (32*3)-6, 200, 32), "Driving Student PO"))
        {
            POCameraService.ChangeToRemoteDrivingCamera(clone ? APPLY_ON_CAMERA.CLONE_IN_POS : APPLY_ON_CAMERA.PO);
        }

        if (GUI.Button(new Rect(0, 128 + (32 * 4) - 16, 200, 32), "FreeCam PO"))
        {
            if(vehicleGO != null)
                POCameraService.ActivateFreeCamera(clone ? APPLY_ON_CAMERA.CLONE_IN_POS : APPLY_ON_CAMERA.PO, vehicleGO);
        }
    }
}
