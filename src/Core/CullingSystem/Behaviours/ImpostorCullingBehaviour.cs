/*
 * Swaps a set of full-detail objects against a single impostor object. Initialize fixes
 * maxVisibleDistance at Far and shows the full objects. MidFar switches back to them and Far
 * switches to the impostor, one object per frame, while the other levels keep whatever is showing.
 * Each swap is stopped before the next one starts, so an unfinished swap cannot undo a newer one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core.CullingSystem.Behaviours
{
	[System.Serializable]
	public class ImpostorCullingBehaviour : BaseCullingBehaviour
	{
		[SerializeField]
		public List<GameObject> GONoImpostors = new List<GameObject>();

		public GameObject ImpostorGo;

		protected override void Initialize()
		{
			maxVisibleDistance = LodLevel.Far;
			ImpostorGo.SetActive(false);

			foreach(var go in GONoImpostors)
			{
				go.SetActive(true);
			}
		}

		public override void SetVisibleBehaviour()
		{
			StopAllCoroutines();

			// Picks the side in a single frame. The distance method that the sphere calls next
			// stops this coroutine, and a coroutine runs synchronously up to its first yield, so a
			// forced DisableImpostor finishes inside this call.
			if(CullingUtils.IsCloserOrEqual(LodLevel.MidFar, maxVisibleDistance))
			{
				StartCoroutine(DisableImpostor(true));
			}
			else
			{
				StartCoroutine(EnableImpostor(true));
			}
		}

		public override void SetInvisibleBehaviour()
		{
			StopAllCoroutines();
			StartCoroutine(SetInvisible(false));
		}

		public override void SetVeryNearDistanceBehaviour()
		{

		}
		public override void SetNearDistanceBehaviour()
		{

		}

		public override void SetMidNearDistanceBehaviour()
		{

		}

		public override void SetMidDistanceBehaviour()
		{

		}

		public override void SetMidFarDistanceBehaviour()
		{
			StopAllCoroutines();
			StartCoroutine(DisableImpostor(false));
		}

		public override void SetFarDistanceBehaviour()
		{
			StopAllCoroutines();
			StartCoroutine(EnableImpostor(false));
		}

		public override void SetVeryFarDistanceBehaviour()
		{

		}

		private IEnumerator EnableImpostor(bool forceOneFrameSwap)
		{
			// The impostor appears a frame before the full objects are hidden, so the object never
			// vanishes during the swap.
			ImpostorGo.SetActive(true);
			yield return null;

			foreach(var go in GONoImpostors)
			{
				go.SetActive(false);

				if(!forceOneFrameSwap)
					yield return null;
			}
		}

		private IEnumerator DisableImpostor(bool forceOneFrameSwap)
		{
			foreach(var go in GONoImpostors)
			{
				go.SetActive(true);

				if(!forceOneFrameSwap)
					yield return null;
			}

			ImpostorGo.SetActive(false);
		}

		private IEnumerator SetInvisible(bool forceOneFrameSwap)
		{
			foreach(var go in GONoImpostors)
			{
				go.SetActive(false);

				if(!forceOneFrameSwap)
					yield return null;
			}

			ImpostorGo.SetActive(false);
		}
	}
}
