using UnityEngine;

/// <summary>
/// Fork, rail piston and mast animator; validation is inherited unchanged from the base class.
/// </summary>
public class ForkliftDescriptor : BaseVehicleDescriptor
{
    /// <summary>
    /// Transform of the fork 
    /// </summary>
    [SerializeField]
    public Transform Fork;
    /// <summary>
    /// Rail piston Transform 
    /// </summary>
    [SerializeField]
    public Transform RailPiston;
    /// <summary>
    /// Animator component of the mast
    /// </summary>
    [SerializeField]
    public Animator MastAnimatorController;
}
