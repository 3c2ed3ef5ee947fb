/*
 * Editor data for a bus stop: the direction and collider transforms, per-axis limit ranges, a ramp
 * flag and an area margin. The constructor sets the defaults, for example x from -5 to 5.
 */
using UnityEngine;

namespace TellaDor.Services.Passengers
{
	public partial class BusStopPassengersDescriptor : PassengersDescriptor
	{
		public Transform Direction;
		public Transform busStopCollider;
		public Vector2 xLimits;
		public Vector2 yLimits;
		public Vector2 zLimits;
		public bool Checker;
		public bool RampRequired;
		[HideInInspector] public Bounds busStopBounds;
		public Vector3 marginBusStopArea;

		public BusStopPassengersDescriptor()
		{
			xLimits = new Vector2(-5, 5);
			yLimits = new Vector2(0, 2);
			zLimits = new Vector2(-0.5f, 1.5f);
			marginBusStopArea = new Vector3(1.0f, 0.5f, 1.0f);
		}
	}
}
