/*
 * Serialized settings for the sphere occlusion check: an on/off switch, the blocking layers, and
 * the seconds between checks.
 */
using UnityEngine;

namespace Core.CullingSystem
{
	[System.Serializable]
	public class OcclusionSettings
	{
		[SerializeField]
		public bool doOcclusion;
		[SerializeField]
		public LayerMask occludingMask;
		[SerializeField]
		public float occlusionRate;
	}
}
