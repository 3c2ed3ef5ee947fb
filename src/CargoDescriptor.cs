/*
 * Shows one optional object to reflect how full the vehicle's cargo is. Apply hides all of them.
 * When the vehicle service reports the vehicle ready, the component finds the parent Vehicle,
 * subscribes to the cargo's load changes and instantiates child material descriptors in simulation
 * mode. It then activates the object matching the fill level, and OnDestroy removes the
 * subscription.
 */
using TellaDor.Graphics;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class CargoDescriptor : OptionalGameObjectsDescriptor
{
    private ICargo cargo;

    public override void Apply()
    {
        DeactiveAll();
    }

    [Inject]
    void Inject(IVehicleService vehicleService)
    {
        vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    void OnVehicleReady()
    {
        Vehicle v = GetComponentInParent<Vehicle>();
        // Without a parent Vehicle the component disables itself and cargo stays null, so
        // OnDestroy skips unsubscribing.
        if (ObjectUtil.IsNull(v))
        {
            enabled = false;
            return;
        }
        cargo = v.GetInteriorComponent<ICargo>();
        cargo.OnLoadChanged += OnLoadChanged;

        var materialDescriptors = gameObject.GetComponentsInChildren<MaterialDescriptor>(true);
        foreach (var baseDescriptor in materialDescriptors)
        {
            CreatorTemplates.Instantiate(baseDescriptor.gameObject, Mode.Simulation);
        }

        UpdateGraphicalFeedback();
        
    }
    
    void OnLoadChanged()
    {
        UpdateGraphicalFeedback();
    }

    private void UpdateGraphicalFeedback()
    {
        float percent = cargo.FillLevel();
        // Example: five objects and a fill level of 0.3 give (5 - 1) * 0.3 = 1.2, which rounds up
        // to index 2; a fill level of 0 gives index 0.
        int stepIndex = Mathf.CeilToInt((optionalGameObjects.Count - 1) * percent);
       
        ActiveOnly(stepIndex); 
    }

    void OnDestroy()
    {
        if(cargo != null)
            cargo.OnLoadChanged -= OnLoadChanged;
    }
}
