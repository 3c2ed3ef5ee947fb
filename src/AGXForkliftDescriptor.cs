using UnityEngine;

/// <summary>
/// Mast and mast hydraulics animators; validation is inherited unchanged from the base class.
/// </summary>
public class AGXForkliftDescriptor : BaseVehicleDescriptor
{
    /// <summary>
    /// Animator component of the mast
    /// </summary>
    [SerializeField]
    public Animator MastAnimatorController;
    /// <summary>
    /// Animator component of the mast hydraulic system
    /// </summary>
    [SerializeField]
    public Animator MastHydraulicsAnimatorController;
}
