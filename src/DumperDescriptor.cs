/*
 * Dumper dump axis and telescopic cylinder, using the machinery validation.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class DumperDescriptor : MachineryDescriptor
{
	[NotNull]
	public Transform dumpAxis;
	public TelescopicCylinder telescopicCylinder;
}
