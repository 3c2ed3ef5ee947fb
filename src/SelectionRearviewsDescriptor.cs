using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rearview meshes of a vehicle model that the rearview service handles: the selection meshes shown on the
/// rearview being adjusted (named "Selection_" and the rearview's name) and the mirror meshes, whose unlit materials show the left and
/// right rearview (told by "Left" or "Right" in the name).
/// </summary>
[DisallowMultipleComponent]
public class SelectionRearviewsDescriptor : BaseVehicleDescriptor
{
	public List<SkinnedMeshRenderer> selectionRearviews = new List<SkinnedMeshRenderer>();
	public List<SkinnedMeshRenderer> rearviewsObjects = new List<SkinnedMeshRenderer>();
}
