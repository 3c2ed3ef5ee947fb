using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The places of a vehicle where its rotating lights go (one container per rotating light of its lights descriptor,
/// in the same order), when the rotating light bar is chosen among several.
/// </summary>
[DisallowMultipleComponent]
public class SelectionRotatingLightContainerDescriptor : BaseVehicleDescriptor
{
    public List<Transform> selectionRotatingLightContainers = new List<Transform>();
}
