/*
 * Unity assets pairing a name, a ForceToRoadCollider flag and normal and hover menu icons with a
 * prefab; the route variant also lists TrafficVehicleInfo ids.
 */
using UnityEngine;
using VehicleFactory;

namespace TrainingManager
{
	[System.Serializable]
	public class ScriptableUI : ScriptableObject
	{
		public string Name;
		public bool ForceToRoadCollider;
		public Sprite MenuIconNormal;
		public Sprite MenuIconHover;
		public GameObject Prefab;
	}

	[System.Serializable]
	public class ScriptableRouteUI : ScriptableUI
	{
		public TrafficVehicleInfo.Id[] trafficVehicles;
	}
}
