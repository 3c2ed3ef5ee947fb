/*
 * Enables or disables every collider under this object by distance level. Each distance method
 * turns them on only when that level is the same as or closer than maxVisibleDistance in LodLevel
 * order, and becoming invisible turns them off. The colliders are gathered once, on
 * initialization.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.CullingSystem.Behaviours
{
	[System.Serializable]
	public class ColliderCullingBehaviour : BaseCullingBehaviour
	{
		[SerializeField]
		public List<Collider> colliders = new List<Collider>();

		protected override void Initialize()
		{
			FindColliders();
		}

		public override void SetInvisibleBehaviour()
		{
			EnableColliders(false);
		}
		public override void SetVeryNearDistanceBehaviour()
		{
			EnableColliders(CullingUtils.IsCloserOrEqual(LodLevel.VeryNear, maxVisibleDistance));
		}

		public override void SetNearDistanceBehaviour()
		{
			EnableColliders(CullingUtils.IsCloserOrEqual(LodLevel.Near, maxVisibleDistance));
		}

		public override void SetMidNearDistanceBehaviour()
		{
			EnableColliders(CullingUtils.IsCloserOrEqual(LodLevel.MidNear, maxVisibleDistance));
		}

		public override void SetMidDistanceBehaviour()
		{
			EnableColliders(CullingUtils.IsCloserOrEqual(LodLevel.Mid, maxVisibleDistance));
		}

		public override void SetMidFarDistanceBehaviour()
		{
			EnableColliders(CullingUtils.IsCloserOrEqual(LodLevel.MidFar, maxVisibleDistance));
		}

		public override void SetFarDistanceBehaviour()
		{
			EnableColliders(CullingUtils.IsCloserOrEqual(LodLevel.Far, maxVisibleDistance));
		}

		public override void SetVeryFarDistanceBehaviour()
		{
			EnableColliders(CullingUtils.IsCloserOrEqual(LodLevel.VeryFar, maxVisibleDistance));
		}

		private void FindColliders()
		{
			// Cleared first so that a repeated Initialize does not add duplicates.
			// GetComponentsInChildren also returns this object's own colliders.
			colliders.Clear();
			colliders.AddRange(GetComponentsInChildren<Collider>());
		}

		private void EnableColliders(bool enable)
		{
			if(!HasToUpdate(enable))
				return;

			foreach(var col in colliders)
			{
				col.enabled = enable;
			}
		}

		private bool HasToUpdate(bool newState)
		{
			// The first collider stands in for the whole list, so the loop runs only when its
			// state differs from the new one. An empty list never updates.
			return colliders.Count > 0 && colliders[0].enabled != newState;
		}
	}
}
