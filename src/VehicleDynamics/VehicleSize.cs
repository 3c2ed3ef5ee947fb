/*
 * Measures a vehicle from its solid colliders on the chosen layers, skipping triggers and wheel
 * colliders; a null or empty layer name selects every layer. Size, bounds and the local front and
 * back points are computed once in the constructor, so later collider changes do not update them,
 * while the center, world center and world corners are read from the collider group on each call.
 * Front and back points are converted to world space with the vehicle's current transform.
 */
using System.Linq;
using UnityEngine;
using VehiclePhysics;
using EdyCommonTools;

namespace VehicleDynamics {
	public partial class VehicleSize : IVehicleSizeQuery {
		public Vector3 LocalFrontPosition { get; private set; }

		public Vector3 LocalBackPosition { get; private set; }

		public Vector3 LocalCenter {
			get {
				return colliderGroup.LocalCenter;
			}
		}

		public Vector3 Size {	
			get {
				return size;
			}
		}

		public float Width {
			get {
				return size.x;
			}
		}

		public float Length {
			get {
				return size.z;
			}
		}

		public float Height {
			get {
				return size.y;
			}
		}

		public Bounds Bounds { get; private set; }

		ColliderGroup colliderGroup;
		VehicleBase vehicle;
		Vector3 size;

		public VehicleSize(VehicleBase v) : this(v, string.Empty) {
		}
			
		public VehicleSize(VehicleBase v, string layerName) {
			vehicle = v;

			CreateColliderGroup(layerName);

			size = colliderGroup.GetSize();
			Bounds = new Bounds(colliderGroup.LocalCenter, size);

			// Centered in x and y, at the 1 and 0 ends of the z argument to the group's local
			// point.
			LocalFrontPosition = colliderGroup.GetLocalPoint(0.5f, 0.5f, 1);
			LocalBackPosition = colliderGroup.GetLocalPoint(0.5f, 0.5f, 0);
		}

		public VehicleSize(VehicleBase v, LayerMask layerMask) {
			vehicle = v;

            CreateColliderGroup(layerMask);

			size = colliderGroup.GetSize();
			Bounds = new Bounds(colliderGroup.LocalCenter, size);

			LocalFrontPosition = colliderGroup.GetLocalPoint(0.5f, 0.5f, 1);
			LocalBackPosition = colliderGroup.GetLocalPoint(0.5f, 0.5f, 0);
		}

		void CreateColliderGroup(string layerName) {
			var layerMask = string.IsNullOrEmpty(layerName) ? LayerMaskExtensions.Everything() : LayerMaskExtensions.NamesToMask(layerName);
			CreateColliderGroup(layerMask);
		}

		void CreateColliderGroup(LayerMask layerMask) {
			colliderGroup = new ColliderGroup(vehicle.gameObject, GetColliders(layerMask));
		}

		System.Collections.Generic.IList<Collider> GetColliders(LayerMask layerMask) {
			// Without the include-inactive flag, colliders on inactive objects are left out.
			return vehicle
						.GetComponentsInChildren<Collider>()
						.Where(
							collider => !collider.isTrigger
							&& layerMask.IsLayerInLayerMask(collider.gameObject.layer)
							&& ((collider is WheelCollider) == false)
						)
						.ToList();
		}

		public Vector3 GetFrontPosition() {
			return vehicle.transform.TransformPoint(LocalFrontPosition);
		}

		public Vector3 GetBackPosition() {
			return vehicle.transform.TransformPoint(LocalBackPosition);
		}

		public Vector3 GetCenter() {
			return colliderGroup.GetCenter();
		}

		public Vector3[] GetWorldCorners() {
			return colliderGroup.WorldCorners;
		}

	}
}
