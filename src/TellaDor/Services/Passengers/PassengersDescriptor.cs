/*
 * Holds three lists of passenger places and a place prefab. Unity also calls Reset when the
 * component is reset in the editor, and it gives each list a fresh empty instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
	public class PassengersDescriptor : MonoBehaviour
	{
		public List<PlaceDescriptor> propPassengers;
		public List<PlaceDescriptor> boardPassengers;
		public List<PlaceDescriptor> unboardPassengers;
		public PlaceDescriptor passengerPlacePrefab;

		public void Reset()
		{
			propPassengers = new List<PlaceDescriptor>();
			boardPassengers = new List<PlaceDescriptor>();
			unboardPassengers = new List<PlaceDescriptor>();
		}
	}
}
