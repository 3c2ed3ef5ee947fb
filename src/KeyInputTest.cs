using VehicleDynamics;
using UnityEngine;

/// <summary>
/// Versión temporal de testeo del control del swicht principal
/// </summary>
public class KeyInputTest : MonoBehaviour
{
    private IIgnitionController ignitionController;
    public IgnitionState keystate;

    Vehicle vehicle;

    private void Awake()
    {
        vehicle = GetComponent<Vehicle>();
    }

    void Start()
    {
        ignitionController = vehicle.GetInteriorComponent<IIgnitionController>();
    }

    /// <summary>
    /// Writes the inspector key state to the ignition every frame, overriding any other change made
    /// in between.
    /// </summary>
    void Update()
    {
        ignitionController.SetKeyStatus(keystate);
    }
}
