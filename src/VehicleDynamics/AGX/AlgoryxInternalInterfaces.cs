/*
 * Acts as the lookup point for the AGX vehicle's services. Init builds the rigidbody wrapper, the
 * transform component, the size query and the wheel wrapper around the assigned physics transform,
 * and GetVehicleComponent hands them out by interface type.
 */
using VehicleDynamics.ComponentBasedModel;
using VehicleDynamics.Components;
using UnityEngine;

namespace VehicleDynamics.AGX
{
	public class AlgoryxInternalInterfaces : BaseVehicleComponent
	{
		public Transform AlgoryxPhysicsRigidbody;

		private AlgoryxVehicleRigidbody _vehicleRigidbody;
		private VehicleTransformAGX _vehicleTransform;
		private BasicVehicleSizeQuery _vehicleSizeQuery;
		private BasicWheelsAGX _wheelsAgx;

		public override void Init()
		{
			_vehicleRigidbody = new AlgoryxVehicleRigidbody(AlgoryxPhysicsRigidbody);

			_vehicleTransform = AlgoryxPhysicsRigidbody.gameObject.AddComponent<VehicleTransformAGX>();
			_vehicleTransform.SetBaseTransform(AlgoryxPhysicsRigidbody);

			_vehicleSizeQuery = new BasicVehicleSizeQuery();

			_wheelsAgx = new BasicWheelsAGX(GetComponent<WheelsAGX>());
		}

		public override T GetVehicleComponent<T>()
		{
			// Matches the exact requested interface type only; asking for a concrete class, or
			// calling before Init, yields null.
			if (typeof(T) == typeof(IVehicleRigidbody)) return _vehicleRigidbody as T;
			if (typeof(T) == typeof(IVehicleTransform)) return _vehicleTransform as T;
			if (typeof(T) == typeof(IVehicleSizeQuery)) return _vehicleSizeQuery as T;
			if (typeof(T) == typeof(IWheels)) return _wheelsAgx as T;

			return null;
		}
	}
}
