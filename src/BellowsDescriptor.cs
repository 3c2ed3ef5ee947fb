/*
 * Holds the platform and bellows transforms that rear bellows trackers follow.
 */
using UnityEngine;

public class BellowsDescriptor : BaseVehicleDescriptor
{
	public Transform platform;
	public Transform bellows;
}
