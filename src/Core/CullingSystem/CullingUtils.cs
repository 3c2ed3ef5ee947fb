/*
 * Culling status types and static helpers. LodLevel values are ranked by their integer value, with
 * lower meaning closer, and both IsCloserOrEqual and GetCloser rely on this. The radius helpers
 * size a sphere to enclose a group of object pivots.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Core.CullingSystem
{
	public class CullingStatus
	{
		public bool isFrustumVisible;
		public bool isOccluded;
		public LodLevel lodLevel;

		public CullingStatus()
		{

		}

		/// <summary>
		/// Starts unoccluded; the sphere's occlusion check fills in occlusion later.
		/// </summary>
		public CullingStatus(bool isFrustumVisible, LodLevel lodLevel)
		{
			this.isFrustumVisible = isFrustumVisible;
			this.lodLevel = lodLevel;
			this.isOccluded = false;
		}

		public virtual bool IsVisible()
		{
			return this.isFrustumVisible && !this.isOccluded;
		}
	}

	public class VolumeStatus : CullingStatus
	{
		public bool isInsideVolume;

		public override bool IsVisible()
		{
			// Being inside the volume counts as visible even when out of the frustum or occluded.
			return base.IsVisible() || this.isInsideVolume;
		}
	}

	public static class CullingUtils
	{
		public static bool IsCloserOrEqual(LodLevel checking, LodLevel checker)
		{
			return (int)checking <= (int)checker;
		}

		public static LodLevel GetCloser(LodLevel a, LodLevel b)
		{
			return (LodLevel)Mathf.Min((int)a, (int)b);
		}

		public static bool Intersects(CullingSphere a, CullingSphere b)
		{
			// Strict comparison, so spheres that only touch do not intersect.
			return Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius;
		}

		public static float MinimumRadius(CullingSphere a, CullingSphere b, float minRadius)
		{
			List<GameObject> gosToCheck = new List<GameObject>();
			gosToCheck.AddRange(a.cullingBehaviours.Select(cb => cb.gameObject));
			gosToCheck.AddRange(b.cullingBehaviours.Select(cb => cb.gameObject));
			var ret = MinRadius(gosToCheck, minRadius);
			gosToCheck.Clear();

			return ret;
		}

		public static Vector3 CenterOfGroup(List<GameObject> gosToCheck)
		{
			Vector3 center = Vector3.zero;
			foreach(var go in gosToCheck)
			{
				center += go.transform.position;
			}

			return center / gosToCheck.Count;
		}

		public static float MinRadius(List<GameObject> gosToCheck, float minRadius)
		{
			Vector3 center = CullingUtils.CenterOfGroup(gosToCheck);

			// Example: pivots at (0,0,0) and (4,0,0) with minRadius 1 give a centre of (2,0,0) and
			// a radius of 2. An empty list returns minRadius.
			float calcRadius = minRadius;

			foreach(var go in gosToCheck)
			{
				float dst = Vector3.Distance(center, go.transform.position);
				calcRadius = dst > calcRadius ? dst : calcRadius;
			}

			return calcRadius;
		}
	}
}
