/*
 * Pushes the vehicle's rigidbody along its local forward axis each physics step, scaled by a
 * signed input, with a force that fades as speed rises. The push is suppressed while the kickstand
 * is mounted. SetVehicle must run before FixedUpdate, which reads both cached references.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class ManeuverController : MonoBehaviour, IVehicleReliant, IManeuver
	{
		public float Input => input;

		public float RawForce { get; private set; }

		public Vector3 ResultForce { get; private set; }

		public void FixedUpdate()
		{
			if (kickstand.IsMounted)
			{
				RawForce = 0f;
				ResultForce = Vector3.zero;
			}
			else
			{
				float absVehicleSpeed = Mathf.Abs(vehicle.speed);
				RawForce = GetForce(absVehicleSpeed);
				// A negative input reverses the force. AddRelativeForce applies it in the
				// rigidbody's own frame.
				ResultForce = RawForce * input * Vector3.forward;
				vehicle.cachedRigidbody.AddRelativeForce(ResultForce);
			}
		}

		/// <summary>
		/// A falling line that reaches zero at maxSpeed and is clamped to [0, maxForce]. With slope
		/// -5 and maxSpeed 1.388889, speed 0 gives 6.94, speed 1 gives 1.94, and any speed at or
		/// above maxSpeed gives 0.
		/// </summary>
		public float GetForce(float speed)
		{
			float offset = (0f - slope) * maxSpeed;
			return Mathf.Clamp(slope * speed + offset, 0f, maxForce);
		}

		public void SetInput(float input)
		{
			this.input = input;
		}

		public void SetVehicle(Vehicle v)
		{
			vehicle = v.VehicleBase;
			kickstand = v.GetInteriorComponent<IKickstand>();
		}

		[Range(-1f, 1f)]
		public float input;

		[SerializeField]
		private float slope = -5f;

		[SerializeField]
		private float maxForce = 10f;

		[SerializeField]
		private float maxSpeed = 1.388889f;

		private VehicleBase vehicle;

		private IKickstand kickstand;
	}
}
