using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rearviews of a vehicle model: the render textures of its mirrors and the renderers that show them.
/// </summary>
[DisallowMultipleComponent]
public class VehicleRearviewsDescriptor : BaseVehicleDescriptor
{
	public List<RenderTexture> rearviews = new List<RenderTexture>();
	public List<Renderer> rearviewsRenderers = new List<Renderer>();
}
