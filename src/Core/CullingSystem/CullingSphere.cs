/*
 * Merges the per-camera culling results for one sphere and drives its behaviours from the merged
 * result. OnStateChanged replaces one camera's entry, and a periodic occlusion coroutine rewrites
 * the isOccluded flags of frustum-visible cameras. Both then recompute the merged status and push
 * it to the behaviours: visibility changes first, then the level method for the current LOD.
 * Initialize must run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Core.CullingSystem.Behaviours;

namespace Core.CullingSystem
{
	public class CullingSphere : MonoBehaviour, IOccludable
	{
		[SerializeField]
		public List<BaseCullingBehaviour> cullingBehaviours = new List<BaseCullingBehaviour>();

		private CullingStatus currentCullingStatus = new CullingStatus();
		/// <summary>
		/// One status per camera. The values are reference objects, so the occlusion coroutine
		/// edits them in place while iterating the keys.
		/// </summary>
		private Dictionary<Camera, CullingStatus> cameraCullingStatus = new Dictionary<Camera, CullingStatus>();

		[SerializeField]
		private bool occludable;

		public bool Occludable
		{
			get
			{
				return occludable;
			}
			set
			{
				occludable = value;
			}
		}

		[SerializeField]
		private float occludableDistance;

		public float OccludableDistance
		{
			get
			{
				return occludableDistance;
			}
			set
			{
				occludableDistance = value;
			}
		}

		public float radius;

		private OcclusionSettings ocSettings;

		public CullingStatus CurrentCullingStatus
		{
			get
			{
				return this.currentCullingStatus;
			}
		}

		public Vector4 PackedSphere()
		{
			return new Vector4(transform.position.x, transform.position.y, transform.position.z, radius);
		}

		public void Initialize(CullingQueue queue, OcclusionSettings ocSettings)
		{
			this.ocSettings = ocSettings;

			foreach(var behaviour in cullingBehaviours)
			{
				if(behaviour == null)
				{
					Debug.LogWarning("[Culling System] Null Behaviour At " + name + " On " + gameObject.scene.name);
					continue;
				}

				behaviour.Initialize(queue);
				// Called directly rather than through OnSetInvisibleBehaviour, so IsVisible keeps
				// its false default and the first visible update still calls
				// OnSetVisibleBehaviour.
				behaviour.SetInvisibleBehaviour();
			}

			cullingBehaviours.RemoveAllNulls();

			// Checked only here, so turning Occludable on later does not start the coroutine.
			if(occludable)
			{
				StartCoroutine(CheckOcclusion());
			}
		}

		public void OnStateChanged(Camera camera, bool isVisible, LodLevel currentDistance)
		{
			this.UpdateCameraCullingStatus(camera, isVisible, currentDistance);
			this.UpdateStatus();
		}


		private void UpdateStatus()
		{
			this.UpdateSphereCullingStatus();
			this.UpdateCullingBehaviours();
		}

		private void UpdateCameraCullingStatus(Camera camera, bool isVisible, LodLevel currentDistance)
		{
			cameraCullingStatus[camera] = new CullingStatus(isVisible, currentDistance);
		}

		private void UpdateSphereCullingStatus()
		{
			this.currentCullingStatus.isFrustumVisible = false;
			this.currentCullingStatus.isOccluded = false;
			this.currentCullingStatus.lodLevel = LodLevel.Invalid;
			// Example: camera A sees the sphere at Far, unoccluded, and camera B sees it at Near
			// but occluded. The merge gives visible and not occluded, because A is clear, and
			// level Near, because the level is taken from every frustum-visible camera regardless
			// of occlusion. Cameras that do not see the sphere contribute Invalid.
			bool anyUnoccluded = false;

			foreach(var cameraStatus in this.cameraCullingStatus.Values)
			{
				this.currentCullingStatus.isFrustumVisible |= cameraStatus.isFrustumVisible;
				this.currentCullingStatus.isOccluded |= cameraStatus.isFrustumVisible && cameraStatus.isOccluded;
				anyUnoccluded |= cameraStatus.isFrustumVisible && !cameraStatus.isOccluded;
				this.currentCullingStatus.lodLevel = CullingUtils.GetCloser(this.currentCullingStatus.lodLevel, (!cameraStatus.isFrustumVisible) ? LodLevel.Invalid : cameraStatus.lodLevel);
			}

			if(anyUnoccluded)
				this.currentCullingStatus.isOccluded = false;
		}

		private IEnumerator CheckOcclusion()
		{
			WaitForSeconds wait = new WaitForSeconds(1);

			while(true)
			{
				// With occlusion off, the loop only polls once a second on a cached wait. With it
				// on, a new wait is built on each pass, so changes to occlusionRate take effect.
				if(ocSettings.doOcclusion)
					yield return new WaitForSeconds(ocSettings.occlusionRate);
				else
				{
					yield return wait;
					continue;
				}

				bool changed = false;
				foreach(var camera in cameraCullingStatus.Keys)
				{
					if(!cameraCullingStatus[camera].isFrustumVisible)
						continue;

					bool prevStatus = cameraCullingStatus[camera].isOccluded;

					Vector3 cameraPos = camera.transform.position;
					cameraCullingStatus[camera].isOccluded = IsOccluded(cameraPos);

					changed |= prevStatus != cameraCullingStatus[camera].isOccluded;
				}

				if(!changed) continue;

				UpdateStatus();
			}
		}

		private bool IsOccluded(Vector3 camera)
		{
			// Beyond occludableDistance the sphere counts as occluded without a raycast. With the
			// distance left at 0, any camera away from the centre reports occluded.
			if(Mathf.Abs(Vector3.Distance(camera, transform.position)) > occludableDistance)
			{
				return true;
			}

			// Any hit on the occluding layers between the camera and the centre counts as
			// occluded; triggers are ignored.
			return Physics.Linecast(camera, transform.position, (int)ocSettings.occludingMask, QueryTriggerInteraction.Ignore);
		}

		private void UpdateCullingBehaviours()
		{
			// Visibility transitions are guarded by each behaviour's IsVisible flag, but the level
			// methods below run on every update, so behaviours must tolerate repeated calls.
			if(!currentCullingStatus.IsVisible())
			{
				foreach(var behaviour in cullingBehaviours)
				{
					if(!behaviour.IsVisible) continue;
					behaviour.OnSetInvisibleBehaviour();
				}

				return;
			}

			foreach(var behaviour in cullingBehaviours)
			{
				if(behaviour.IsVisible) continue;

				behaviour.OnSetVisibleBehaviour();
			}

			switch(currentCullingStatus.lodLevel)
			{
				case LodLevel.VeryNear:
					cullingBehaviours.ForEach(c => c.SetVeryNearDistanceBehaviour());
					break;

				case LodLevel.Near:
					cullingBehaviours.ForEach(c => c.SetNearDistanceBehaviour());
					break;

				case LodLevel.MidNear:
					cullingBehaviours.ForEach(c => c.SetMidNearDistanceBehaviour());
					break;

				case LodLevel.Mid:
					cullingBehaviours.ForEach(c => c.SetMidDistanceBehaviour());
					break;

				case LodLevel.MidFar:
					cullingBehaviours.ForEach(c => c.SetMidFarDistanceBehaviour());
					break;

				case LodLevel.Far:
					cullingBehaviours.ForEach(c => c.SetFarDistanceBehaviour());
					break;

				case LodLevel.VeryFar:
					cullingBehaviours.ForEach(c => c.SetVeryFarDistanceBehaviour());
					break;

				// Invalid, or any level not listed above, calls SetInvisibleBehaviour directly and
				// leaves IsVisible set.
				default:
					cullingBehaviours.ForEach(c => c.SetInvisibleBehaviour());
					break;
			}
		}

		public List<GameObject> GetGameObjects()
		{
			List<GameObject> GOs = new List<GameObject>();

			cullingBehaviours.RemoveAllNulls();
			foreach(var behaviour in cullingBehaviours)
			{
				if(!GOs.Contains(behaviour.gameObject))
				{
					GOs.Add(behaviour.gameObject);
				}
			}

			return GOs;
		}

		private void OnDestroy()
		{
			cameraCullingStatus.Clear();
			cameraCullingStatus = null;

			foreach(var cullBehav in cullingBehaviours)
				cullBehav.Destroy();
		}
	}
}
