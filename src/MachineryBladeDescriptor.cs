/*
 * Blade lift and tilt transforms with two cylinders, both passed to the machinery validation for
 * null-field checks.
 */
using System;

public class MachineryBladeDescriptor : MachineryDescriptor
{
	[NotNull]
	public UnityEngine.Transform liftAngle;
	[NotNull]
	public UnityEngine.Transform tiltAngle;
	
	public Cylinder liftCylinder;
	public Cylinder tiltCylinder;
	
	protected override object[] GetObjectsToCheck()
    {
		return new System.Object[]{liftCylinder, tiltCylinder};
    }
}
