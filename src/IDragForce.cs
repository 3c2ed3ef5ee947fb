using UnityEngine;

/// <summary>
/// The aerodynamic (wind) drag on a vehicle: the wind it meets, the projected area and the force it makes,
/// and whether an obstacle shelters the vehicle from it.
/// </summary>
public interface IDragForce
{
    /// <summary>
    /// One drag coefficient per axis, which is why it is a vector.
    /// </summary>
    Vector3 DragCoefficient { get; }
    Vector3 DragMainVelocity { get; }
    float DragGustModifier { get; }
    Vector3 DragFinalVelocity { get; }
    Vector3 Force { get; }
    Vector3 LocalVelocity { get; }
    Vector3 LocalForce { get; }
    float ForceMagnitude { get; }
    float Area { get; }
    Vector3 AngleOfAttack { get; }
    /// <summary>
    /// True when an obstacle shelters the vehicle from the wind.
    /// </summary>
    bool HasOcclusion { get; }
    float CorrectionFactor { get; }
}
