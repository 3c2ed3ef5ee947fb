/*
 * Marks a passenger place with its pose, passenger type and hand-up animation flag.
 */
using UnityEngine;

namespace TellaDor.Services.Passengers
{
	[System.Serializable]
	public class PlaceDescriptor : MonoBehaviour
	{
		public Pose pose;
		public PassengerType Type;
		public bool HandUpAnimation;
	}
}
