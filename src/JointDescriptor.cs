/*
 * Holds a joint transform and whether the joint sits in front or behind.
 */
using UnityEngine;

public class JointDescriptor : BaseVehicleDescriptor
{
    public enum Position { Front, Behind };

    [NotNull]
	public Transform jointPosition;
	public Position pos;
}
