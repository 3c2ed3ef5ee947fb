/*
 * Gives access to the physics vehicle's wheels: indices, tire friction, brake torque, sleep
 * settings and wrapped wheel states. SetVehiclePhysics stores the vehicle and builds the
 * wheel-state wrappers at once, so the array holds the wheel count of that moment.
 */
using UnityEngine;
using VehiclePhysics;
using Zenject;

namespace VehicleDynamics
{
	public class Wheels : IWheels, IComponent, IVehiclePhysicsReliant, IInternalObjectReliant
	{
		private VehicleBase vehicle;
		private Components.IWheelState[] _wheelStates;

        public float GetWheelSleepVelocity()
		{
			return vehicle.wheelSleepVelocity;
		}

        public Components.IWheelState[] WheelStates() => _wheelStates;

		public SleepCriteria GetSleepCriteria()
		{
			return vehicle.vehicleSleepCriteria.Translate2SleepCriteria();
		}

		public void SetVehiclePhysics(VehicleBase vehiclebase)
		{
			this.vehicle = vehiclebase;
			GetInternalObject();
		}

		public int GetWheelIndex(int axle, WheelPosition position = WheelPosition.Default)
		{
			return vehicle.GetWheelIndex(axle, position.Translate2VehicleBaseWheelPos());
		}

        /// <summary>
        /// With a VPVehicleController the length of its axle array is used; otherwise the wheel
        /// count is halved with integer division, so 6 wheels give 3 axles and 5 give 2.
        /// </summary>
        public int GetNumAxis()
        {
			VPVehicleController vpVehicleController = vehicle as VPVehicleController;
			if (vpVehicleController != null)
			{
				return vpVehicleController.axles.Length;
			}

            return vehicle.wheelCount / 2;
        }

        public void SetAdherence(int index, TireFriction adherence)
		{
			vehicle.SetWheelTireFriction(index, adherence);
		}

		public TireFriction GetAdherence(int index)
		{
			return vehicle.GetWheelTireFriction(index);
		}

		/// <summary>
		/// Each axle gets the same torque on its Default and its Right wheel; with 2 axles and a
		/// torque of 100, that makes four AddWheelBrakeTorque calls of 100.
		/// </summary>
		public void ApplyBrakeTorqueToAllWheels(float brakeTorque)
		{
			int numAxles = vehicle.GetAxleCount();
			for (int i = 0; i < numAxles; i++)
			{
				int leftWheelIndex = vehicle.GetWheelIndex(i, VehicleBase.WheelPos.Default);
				int rightWheelIndex = vehicle.GetWheelIndex(i, VehicleBase.WheelPos.Right);
				vehicle.AddWheelBrakeTorque(leftWheelIndex, brakeTorque);
				vehicle.AddWheelBrakeTorque(rightWheelIndex, brakeTorque);
			}
		}
      
		public void GetInternalObject()
        {
			vehicle.GetInternalObject(typeof(Gearbox));
			// Each physics wheel state is wrapped once, and WheelStates returns this same array on
			// every call.
			_wheelStates = new Components.IWheelState[vehicle.wheelState.Length];
            for (int i = 0; i < vehicle.wheelState.Length; ++i)
			{
				VehicleBase.WheelState wheelState = vehicle.wheelState[i];
				_wheelStates[i] = new Components.VehicleDynamicWheelState(wheelState);
            }
		}
	}
}
