/*
 * Records one impact as read-only data: the speed converted to km/h, a Soft or Hard class, the
 * contact point and the collider.
 */
using UnityEngine;

namespace VehicleDynamics
{

	public class CollisionData
	{
		public enum CollisionType
		{
			Soft = 0,
			Hard = 1
		}

		public const float HardCollisionSpeed = 50f;

		public CollisionData(float speedMeterPerSeconds, Collider lastCollider, Vector3 contactPoint)
		{
			this.speedInKmPerHour = speedMeterPerSeconds * Utils.MeterPerSecond2KilometerPerHour;
			// The threshold counts toward Hard, so exactly 50 km/h gives Hard and anything below
			// gives Soft.
			this.type = speedInKmPerHour < HardCollisionSpeed ? CollisionType.Soft : CollisionType.Hard;
			LastContactedCollider = lastCollider;
			ContactPoint = contactPoint;
		}

		private float speedInKmPerHour;
		public float SpeedInKmPerHour => speedInKmPerHour;

		CollisionType type;
		public CollisionType Type => type;

		public Vector3 ContactPoint { get; private set; }
		public Collider LastContactedCollider { get; private set; }
	}
}
