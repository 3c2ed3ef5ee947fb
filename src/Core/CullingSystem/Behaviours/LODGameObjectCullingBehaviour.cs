/*
 * Keeps at most one of three mesh objects active by distance: near for VeryNear and Near, mid for
 * MidNear through MidFar, far for Far and VeryFar, and none when invisible. maxVisibleDistance is
 * not consulted here.
 */
using UnityEngine;

namespace Core.CullingSystem.Behaviours
{
	public class LODGameObjectCullingBehaviour : BaseCullingBehaviour
	{
		public GameObject nearMesh, midMesh, farMesh;

		protected override void Initialize()
		{
			SetMesh(nearMesh);
		}

		public override void SetInvisibleBehaviour()
		{
			SetMesh(null);
		}
		public override void SetVeryNearDistanceBehaviour()
		{
			SetMesh(nearMesh);
		}

		public override void SetNearDistanceBehaviour()
		{
			SetMesh(nearMesh);
		}

		public override void SetMidNearDistanceBehaviour()
		{
			SetMesh(midMesh);
		}

		public override void SetMidDistanceBehaviour()
		{
			SetMesh(midMesh);
		}

		public override void SetMidFarDistanceBehaviour()
		{
			SetMesh(midMesh);
		}

		public override void SetFarDistanceBehaviour()
		{
			SetMesh(farMesh);
		}

		public override void SetVeryFarDistanceBehaviour()
		{
			SetMesh(farMesh);
		}

		private void SetMesh(GameObject go)
		{
			// All three are hidden before the chosen one is shown, so passing null hides
			// everything. Unassigned mesh fields are skipped.
			if(nearMesh != null)
			{
				nearMesh.SetActive(false);
			}

			if(midMesh != null)
			{
				midMesh.SetActive(false);
			}

			if(farMesh != null)
			{
				farMesh.SetActive(false);
			}

			if(go != null)
			{
				go.SetActive(true);
			}
		}
	}
}
