/*
 * Wraps the physics vehicle's rigidbody and turns its impact and raw-collision callbacks into
 * events. SetVehiclePhysics caches the rigidbody and subscribes both handlers, so the mass,
 * inertia, force and speed members need it to have run first.
 */
using UnityEngine;
using VehiclePhysics;
using Zenject;

namespace VehicleDynamics
{
	public class VehicleRigidbody : IVehicleRigidbody, IComponent, IVehiclePhysicsReliant
	{
		public event System.Action<CollisionData> OnVehicleCollision;
		public event System.Action<Collider> OnVehicleRawCollision;
		public event System.Action<Collider> OnVehicleTrigger;

		private Rigidbody rb;
		private VehicleBase vehicle;

		public float Mass => rb.mass;

        public Vector3 IntertiaTensor => rb.inertiaTensor;

        public Quaternion InertiaTensorRotation => rb.inertiaTensorRotation;

        public float SpeedInMeterPerSecond()
		{			
			// Reads channel 1, index 0 and converts it with a scale of 1000; the km/h variant
			// multiplies this result.
			return Utils.ODBII2Float(GetData(1, 0), 1000f);
		}

		public float SpeedInKilometersPerHour()
		{
			return SpeedInMeterPerSecond() * Utils.MeterPerSecond2KilometerPerHour;
		}

		public void AddRelativeForce(Vector3 forceVector)
		{
			vehicle.cachedRigidbody.AddRelativeForce(forceVector);
		}

		/// <summary>
		/// Builds CollisionData only when something is listening. The impact speed is the magnitude
		/// of the local impact velocity, and the local impact position is converted to world space.
		/// </summary>
		private void ProcessImpact()
		{
			if (OnVehicleCollision != null)
			{
				float impactSpeed = vehicle.localImpactVelocity.magnitude;
				Collider lastCollider = vehicle.lastContactedCollider;
				Vector3 contactPoint = vehicle.transform.TransformPoint(vehicle.localImpactPosition);
				CollisionData collision = new CollisionData(impactSpeed, lastCollider, contactPoint);
				OnVehicleCollision(collision);
			}
		}

		private void OnRawCollision()
		{
			if (OnVehicleRawCollision != null)
			{
				OnVehicleRawCollision(vehicle.lastContactedCollider);
			}
		}

		public void SetVehiclePhysics(VehicleBase vehiclebase)
		{
			this.vehicle = vehiclebase;
			rb = vehicle.cachedRigidbody;
			vehicle.onImpact += ProcessImpact;
			vehicle.onRawCollision += OnRawCollision;
		}

		protected int GetData(int idChannel, int idValue)
		{
			return vehicle.data.Get(idChannel, idValue);
		}
	}
}
