/*
 * Holds the ramp transform, marked NotNull.
 */
using UnityEngine;

public class RampDescriptor : BaseVehicleDescriptor
{
	[NotNull]
	public Transform ramp;
}
