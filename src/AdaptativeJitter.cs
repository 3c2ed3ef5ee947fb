/*
 * Ties the temporal antialiasing jitter spread on this object's PostProcessLayer to the main
 * vehicle's speed. Initialize must be called first. It finishes setup at once if the vehicle
 * service is already ready, or waits for its ready event. Only after that does Update write the
 * spread each frame.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Random = UnityEngine.Random;

public class AdaptativeJitter : MonoBehaviour
{
    private VehicleDynamics.IVehicleService vehicleService;
    private VehicleDynamics.IVehicle dynamics;
    private PostProcessLayer layer;
    private bool initialized;

    public float minJitter = 0.2f;
    public float maxJitter = 0.9f;
    public float minVelocity = 0;
    public float maxVelocity = 20f;
    
    public void Initialize(VehicleDynamics.IVehicleService vehicleService)
    {
        this.vehicleService = vehicleService;
        // A null argument marks this direct call, so OnVehicleService skips the unsubscribe.
        if (vehicleService.IsServiceReady) OnVehicleService(null);
        else vehicleService.OnServiceReady += OnVehicleService;
    }
    
    private void OnVehicleService(TellaDor.Services.IService service)
    {
        if (service != null)
        {
            vehicleService.OnServiceReady -= OnVehicleService;
        }

        dynamics = vehicleService.MainVehicle.Dynamics;
        layer = GetComponent<PostProcessLayer>();
        initialized = true;
    }

    void Update()
    {
        if (!initialized) return;
        float vel = dynamics.VehicleRigidbody.SpeedInKilometersPerHour();
        // Above maxVelocity the spread is pinned to maxJitter, so 25 km/h with the defaults gives
        // 0.9. Otherwise the speed and both ranges go to MathUtils.Scale.
        if (vel > maxVelocity)
        {
            layer.temporalAntialiasing.jitterSpread = maxJitter;
        }
        else
        {
            layer.temporalAntialiasing.jitterSpread = MathUtils.Scale(vel, minVelocity, maxVelocity, minJitter, maxJitter);
        }
    }
}
