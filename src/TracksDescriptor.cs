using UnityEngine;

/// <summary>
/// The animators of the tracks of a tracked machine's graphic model.
/// </summary>
[DisallowMultipleComponent]
public class TracksDescriptor : BaseVehicleDescriptor
{
    /// <summary>
    /// Animators set per side; left and right tracks animate separately.
    /// </summary>
    public Animator leftTrack;
    public Animator rightTrack;
}
