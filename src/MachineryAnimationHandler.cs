/*
 * Shared geometry for hydraulic parts. UpdateCylinder aims a cylinder body at its link and moves
 * the piston onto the link. UpdateBellcrank gets a joint point from a TriangleSolver and points
 * both arms at it. UpdateTelescopicCylinder aims the body, then lays the nested pistons out along
 * it.
 */
using UnityEngine;

public abstract class MachineryAnimationHandler : BaseUserVehicleBehaviour
{

	protected void UpdateCylinder(MachineryDescriptor.Cylinder cylinder)
	{
		// The cross product of the axis-to-link direction and the axis's right vector is
		// perpendicular to both. This gives LookAt an up vector that keeps the cylinder's roll
		// tied to its mount.
		Vector3 upDir = Vector3.Cross(cylinder.link.position - cylinder.axis.position, cylinder.axis.right);
		cylinder.axis.LookAt(cylinder.link, upDir);
		cylinder.piston.position = cylinder.link.position;
	}

	protected void UpdateBellcrank(MachineryDescriptor.Bellcrank bellcrank, TriangleSolver triangleSolver, Vector3 up, float bellcrankRotationCorrector)
	{
		Vector3 A = bellcrank.axis.position;
		float a = bellcrank.bellcrankLength;
		Vector3 B = bellcrank.bucketAxis.position;
		float b = bellcrank.bellcrankBucketLength;

		// The inputs are the two pivot positions, the two arm lengths and the up vector. Results
		// are read from PointC and Dir right after this call.
		triangleSolver.Update(A, a, B, b, up);

		Vector3 C = triangleSolver.PointC;


		// Both arms look at the same point C, using Dir scaled by the corrector as up, so a
		// corrector of -1 flips their roll.
		bellcrank.axis.LookAt(C, bellcrankRotationCorrector * triangleSolver.Dir);
		bellcrank.bucketAxis.LookAt(C, bellcrankRotationCorrector * triangleSolver.Dir);
	}

	protected void UpdateTelescopicCylinder(MachineryDescriptor.TelescopicCylinder telescopicCylinder)
	{
		UpdateCylinder(telescopicCylinder);
		UpdatePistons(telescopicCylinder);
	}

	private void UpdateCylinder(MachineryDescriptor.TelescopicCylinder telescopicCylinder)
	{
		// Unlike the plain cylinder, the up vector here comes from the link's right vector, not
		// the axis's, and no piston is snapped to the link.
		Vector3 upDir = Vector3.Cross(telescopicCylinder.link.position - telescopicCylinder.axis.position, telescopicCylinder.link.right);
		telescopicCylinder.axis.LookAt(telescopicCylinder.link, upDir);

	}

	private void UpdatePistons(MachineryDescriptor.TelescopicCylinder telescopicCylinder)
	{
		Transform nextTransform = telescopicCylinder.link;
		Transform baseTransform = telescopicCylinder.axis.transform;

		// Each piston is placed along the forward direction of the element before it, starting at
		// the cylinder axis. For example, with an axis-to-link distance of 3 and a piston length
		// of 2, a shiftable piston gets an offset of min(3, 2) = 2. A piston that cannot shift
		// always uses its full length.
		for (var i = 0; i < telescopicCylinder.pistons.Length; i++)
		{
			var piston = telescopicCylinder.pistons[i];
			// Distance is measured from the current base to the link, so it shrinks as the chain
			// advances toward the link.
			float distance = Vector3.Distance(baseTransform.position, nextTransform.position);
			float pistonOffset = piston.canShift ? Mathf.Min(distance, piston.length) : piston.length;
			
			piston.t.position = baseTransform.position + baseTransform.forward * pistonOffset;

			// The next piston is measured from this one, which chains the stages together.
			baseTransform = piston.t;
		}
	}
}
