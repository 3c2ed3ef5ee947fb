/*
 * Rear hitch whose Solve points its tracker at a front hitch transform.
 */
using UnityEngine;

public class BackHitchDescriptor : HitchDescriptor
{
	public DirectTransformTracking hitchTracking;

	public void Solve(HitchDescriptor front)
	{
		hitchTracking.target = front.hitch;
	}
}
