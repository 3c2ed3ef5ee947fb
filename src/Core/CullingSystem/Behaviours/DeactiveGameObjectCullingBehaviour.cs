/*
 * Switches this component's whole GameObject, children included, on or off by distance. Each
 * distance method activates it only when that level is the same as or closer than
 * maxVisibleDistance in LodLevel order, and becoming invisible deactivates it. Unlike the collider
 * variant, it calls SetActive on every update without checking the current state.
 */
using UnityEngine;

namespace Core.CullingSystem.Behaviours
{
	public class DeactiveGameObjectCullingBehaviour : BaseCullingBehaviour
	{
		public override void SetInvisibleBehaviour()
		{
			gameObject.SetActive(false);
		}

		public override void SetVeryNearDistanceBehaviour()
		{
			gameObject.SetActive(CullingUtils.IsCloserOrEqual(LodLevel.VeryNear, maxVisibleDistance));
		}

		public override void SetNearDistanceBehaviour()
		{
			gameObject.SetActive(CullingUtils.IsCloserOrEqual(LodLevel.Near, maxVisibleDistance));
		}

		public override void SetMidNearDistanceBehaviour()
		{
			gameObject.SetActive(CullingUtils.IsCloserOrEqual(LodLevel.MidNear, maxVisibleDistance));
		}

		public override void SetMidDistanceBehaviour()
		{
			gameObject.SetActive(CullingUtils.IsCloserOrEqual(LodLevel.Mid, maxVisibleDistance));
		}

		public override void SetMidFarDistanceBehaviour()
		{
			gameObject.SetActive(CullingUtils.IsCloserOrEqual(LodLevel.MidFar, maxVisibleDistance));
		}

		public override void SetFarDistanceBehaviour()
		{
			gameObject.SetActive(CullingUtils.IsCloserOrEqual(LodLevel.Far, maxVisibleDistance));
		}

		public override void SetVeryFarDistanceBehaviour()
		{
			gameObject.SetActive(CullingUtils.IsCloserOrEqual(LodLevel.VeryFar, maxVisibleDistance));
		}
	}
}
