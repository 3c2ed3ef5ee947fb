using System.Collections.Generic;
using UnityEngine;

namespace Core.CullingSystem
{
	/// <summary>
	/// The trigger box of a CullingVolume: tells whether the user ("Player" colliders) is inside it,
	/// and gives the half extents of the box in world units for the volume's frustum points.
	/// </summary>
	[RequireComponent(typeof(BoxCollider))]
	public class CullingTrigger : MonoBehaviour
	{
		private const string PlayerTag = "Player";

		private BoxCollider box;
		private readonly List<Collider> inside = new List<Collider>();

		public bool IsInsideTrigger
		{
			get
			{
				inside.RemoveAll(c => c == null || !c.enabled);
				return inside.Count > 0;
			}
		}

		private void Awake()
		{
			box = GetComponent<BoxCollider>();
			box.isTrigger = true;
		}

		public Vector3 Half()
		{
			if (box == null)
				box = GetComponent<BoxCollider>();

			return Vector3.Scale(box.size, transform.lossyScale) / 2f;
		}

		private void OnTriggerEnter(Collider other)
		{
			if (!other.CompareTag(PlayerTag) || inside.Contains(other))
				return;

			inside.Add(other);
		}

		private void OnTriggerExit(Collider other)
		{
			inside.Remove(other);
		}

		private void OnDestroy()
		{
			inside.Clear();
		}
	}
}
