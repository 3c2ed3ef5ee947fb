/*
 * Tilts this pivot about its local Z axis to follow the motorcycle lean input, starting only after
 * the main vehicle is ready.
 */
using Rewired.ComponentControls;
using TellaDor;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class MotorbikeDriverCameraPivotBehaviour : MonoBehaviour
{
    public float bodyMaxLean = 17f;

    IMotorcycleLean leanController;
    IVehicleService vehicleService;

    private void Awake()
    {
        // Stays disabled until OnVehicleReady sets leanController, which Update reads.
        enabled = false;
    }

    [Inject]
    void Resolve(IVehicleService vehicleService)
    {
        this.vehicleService = vehicleService;
        vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    void OnVehicleReady()
    {
        enabled = true;
        leanController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IMotorcycleLean>();
    }

    void Update()
    {
        Vector3 localRot = transform.localRotation.eulerAngles;
        float lean = leanController.LeanInput;

        // Roll opposes the lean: a lean input of 0.5 with the default 17 gives -8.5 degrees, while
        // X and Y are kept.
        localRot.z = -lean * bodyMaxLean;

        transform.localRotation = Quaternion.Euler(localRot);
    }
}
