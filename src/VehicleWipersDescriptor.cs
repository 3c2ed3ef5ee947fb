using UnityEngine;

/// <summary>
/// The animator of the wipers of a vehicle's graphic model, which the wiper sync and the replay play.
/// </summary>
[DisallowMultipleComponent]
public class VehicleWipersDescriptor : BaseVehicleDescriptor
{
    public Animator WiperAnimator;
}
