/*
 * Exposes the physics vehicle's Transform once SetVehiclePhysics has run, reading position, axes
 * and rotation fresh on each access.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class VehicleTransform : IVehicleTransform, IComponent, IVehiclePhysicsReliant
	{
		private Transform vehicle;
		public void SetVehiclePhysics(VehicleBase vehiclebase)
		{
			this.vehicle = vehiclebase.transform;
		}

		public Vector3 Position => vehicle.position;

		public Vector3 Forward => vehicle.forward;

		public Vector3 Up => vehicle.up;

		public Transform Transform => vehicle;

		/// <summary>
		/// Maps a point in vehicle-local space to world space using the current transform.
		/// </summary>
		public Vector3 LocalToWorld(Vector3 local)
		{
			return vehicle.TransformPoint(local);
		}

		public Quaternion Rotation => vehicle.rotation;
	}
}
