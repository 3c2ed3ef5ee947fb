/*
 * Holds the lights of a vehicle model by group in serialized arrays, with read-only properties
 * that return the arrays themselves, not copies. Vehicle resolves the mesh descriptor lazily.
 */
using UnityEngine;

/// <summary>
/// The lights of a vehicle, by group, and the vehicle (its mesh descriptor) whose material shows them.
/// </summary>
[DisallowMultipleComponent]
public class VehicleLightsDescriptor : BaseVehicleDescriptor
{
    /// <summary>
    /// Set in the prefab; when left empty, it is filled on the first read of Vehicle and kept.
    /// </summary>
    [SerializeField]
    private VehicleMeshDescriptor vehicle;

    /// <summary>
    /// Defaults to empty arrays, so a group with no lights configured reads as empty rather than
    /// null.
    /// </summary>
    public Light[] positionLights = new Light[0];
    public Light[] beamLights = new Light[0];
    public Light[] fullBeamLights = new Light[0];
    public Light[] rearFogLights = new Light[0];
    public Light[] frontFogLights = new Light[0];
    public Light[] leftBlinkerLights = new Light[0];
    public Light[] rightBlinkerLights = new Light[0];
    public Light[] rearGearLights = new Light[0];
    public Light[] brakeLights = new Light[0];
    public Light[] rearEmergencyLights = new Light[0];
    public Light[] rotatingLights = new Light[0];
    public Light[] frontWorkLights = new Light[0];
    public Light[] backWorkLights = new Light[0];

    /// <summary>
    /// The vehicle that carries the lights: the one set in the prefab, else the vehicle the lights hang from.
    /// </summary>
    public VehicleMeshDescriptor Vehicle
    {
        get
        {
            if (ObjectUtil.IsNull(vehicle))
            {
                // Searches this object and then its parents. If none is found the field stays
                // null, and the search runs again on the next read.
                vehicle = GetComponentInParent<VehicleMeshDescriptor>();
            }
            return vehicle;
        }
    }

    /// <summary>
    /// Returns the field's array itself, so changing its elements changes the descriptor's group.
    /// </summary>
    public Light[] PositionLights { get { return positionLights; } }
    public Light[] BeamLights { get { return beamLights; } }
    public Light[] FullBeamLights { get { return fullBeamLights; } }
    public Light[] RearFogLights { get { return rearFogLights; } }
    public Light[] FrontFogLights { get { return frontFogLights; } }
    public Light[] LeftBlinkerLights { get { return leftBlinkerLights; } }
    public Light[] RightBlinkerLights { get { return rightBlinkerLights; } }
    public Light[] RearGearLights { get { return rearGearLights; } }
    public Light[] BrakeLights { get { return brakeLights; } }
    public Light[] RearEmergencyLights { get { return rearEmergencyLights; } }
    public Light[] RotatingLights { get { return rotatingLights; } }
    public Light[] FrontWorkLights { get { return frontWorkLights; } }
    public Light[] BackWorkLights { get { return backWorkLights; } }
}
