/*
 * On each physics step, once the absolute roll reaches maxRoll, adds roll torque in the roll's own
 * direction, pushing the vehicle further over; SetVehiclePhysics must run first.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics {
    public class RolloverGenerator : MonoBehaviour, IVehiclePhysicsReliant {
		[SerializeField] float acceleration = 3f;
		[Range(0f, 90f)]
		[SerializeField] float maxRoll = 10f;

		float roll;
		bool rollWarning;

		VehicleBase vehicle;

		public void FixedUpdate() {
			// Example: maxRoll 10 gives about 0.1745, the value the absolute roll is compared
			// with.
			var maxInRadians = maxRoll * Mathf.Deg2Rad;
			roll = vehicle.transform.localRotation.GetRoll();

			CalculateRollWarning(maxInRadians);
			if (rollWarning) {
				vehicle.cachedRigidbody.AddRelativeTorque(0f, 0f, Mathf.Sign(roll) * acceleration, ForceMode.Acceleration);
			}
		}

		void CalculateRollWarning(float maxInRadians) {
			rollWarning = Mathf.Abs(roll) >= maxInRadians;
		}

		public void SetVehiclePhysics(VehicleBase v) {
			vehicle = v;
		}
	}
}
