/*
 * Ripper lift and tilt transforms, with both cylinders passed to the machinery validation for
 * null-field checks.
 */
using UnityEngine;

public class RipperDescriptor : MachineryDescriptor
{
	[NotNull]
	public Transform liftAngle;
	[NotNull]
	public Transform tiltAngle;

	public Cylinder liftCylinder;
	public Cylinder tiltCylinder;

    protected override object[] GetObjectsToCheck()
    {
		return new System.Object[] { liftCylinder, tiltCylinder };
	}
}
