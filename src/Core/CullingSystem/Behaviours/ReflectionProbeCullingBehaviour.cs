/*
 * Each distance band change goes through Refresh. Refresh stops any pending re-enable and turns
 * the probes off when the band lies beyond maxVisibleDistance. Otherwise, if the probes are off,
 * it waits refreshDelay seconds and then queues their enable at medium priority. The first probe's
 * enabled state stands for the whole list, which is always switched together.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Core.CullingSystem.Behaviours
{
	/// <summary>
	/// Turns the reflection probes of the object off when it is culled or farther than maxVisibleDistance,
	/// and back on refreshDelay seconds after it comes near, through the probe lane of the culling queue.
	/// </summary>
	[System.Serializable]
	public class ReflectionProbeCullingBehaviour : BaseCullingBehaviour
	{
		public float refreshDelay = 0.5f;

		public List<ReflectionProbe> probes = new List<ReflectionProbe>();

		protected override void Initialize()
		{
			// When IsSetted is true the inspector-filled list is kept; otherwise the probes on the
			// active children are collected.
			if (!IsSetted)
			{
				probes = GetComponentsInChildren<ReflectionProbe>().ToList();
			}
		}

		public override void SetInvisibleBehaviour()
		{
			StopAllCoroutines();
			SetEnabled(false);
		}

		public override void SetVeryNearDistanceBehaviour()
		{
			Refresh(LodLevel.VeryNear);
		}

		public override void SetNearDistanceBehaviour()
		{
			Refresh(LodLevel.Near);
		}

		public override void SetMidNearDistanceBehaviour()
		{
			Refresh(LodLevel.MidNear);
		}

		public override void SetMidDistanceBehaviour()
		{
			Refresh(LodLevel.Mid);
		}

		public override void SetMidFarDistanceBehaviour()
		{
			Refresh(LodLevel.MidFar);
		}

		public override void SetFarDistanceBehaviour()
		{
			Refresh(LodLevel.Far);
		}

		public override void SetVeryFarDistanceBehaviour()
		{
			Refresh(LodLevel.VeryFar);
		}

		private void Refresh(LodLevel currentLodLevel)
		{
			StopAllCoroutines();

			if (!CullingUtils.IsCloserOrEqual(currentLodLevel, maxVisibleDistance))
			{
				SetEnabled(false);
				return;
			}

			// Only a start from the disabled state is delayed; probes that are already on stay on
			// and no coroutine starts.
			if (HasToUpdate(true))
				StartCoroutine(EnableAfterDelay());
		}

		private IEnumerator EnableAfterDelay()
		{
			yield return new WaitForSeconds(refreshDelay);

			// The queue may run the action after the object has become invisible, so it enables
			// the probes to IsVisible rather than to true. Without a queue, the probes turn on
			// directly.
			if (Queue != null)
				Queue.EnqueueProbe(this, () => SetEnabled(IsVisible), Priority.MEDIUM);
			else
				SetEnabled(true);
		}

		private void SetEnabled(bool enabled)
		{
			if (!HasToUpdate(enabled))
				return;

			foreach (var probe in probes)
				probe.enabled = enabled;
		}

		private bool HasToUpdate(bool newState)
		{
			return probes != null && probes.Count > 0 && probes[0].enabled != newState;
		}

		public override void Destroy()
		{
			StopAllCoroutines();

			if (probes != null)
			{
				probes.Clear();
				probes = null;
			}
		}
	}
}
