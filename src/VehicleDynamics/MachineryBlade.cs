/*
 * Exposes the frontmost wheel-loader rig on a vehicle as a blade. It reuses WheelLoaderWrapperBase
 * for engine-gated lift and tilt input, and maps boom and bucket positions onto lift and tilt
 * positions. CreateIfMachineryBlade picks the rig and builds the wrapper with the engine in one
 * step.
 */
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class MachineryBlade : WheelLoaderWrapperBase, IMachineryBlade, IWheelLoaderWrapperBase
	{
		public static MachineryBlade CreateIfMachineryBlade(Vehicle vehicle)
		{
			WheelLoaderControl frontWheelLoader = GetFrontWheelLoader(vehicle.VehicleBase);
			if (frontWheelLoader != null)
			{
				IEngine engine = vehicle.GetInteriorComponent<IEngine>();
				return new MachineryBlade(frontWheelLoader, engine);
			}
			return null;
		}

		/// <summary>
		/// Compares each rig's boom joint position in the vehicle base's local space and keeps the
		/// largest z, starting from negative infinity so any finite z wins. Inactive children are
		/// included. With no rigs the result stays null, and on equal z the first one found is kept
		/// because the test is strict.
		/// </summary>
		private static WheelLoaderControl GetFrontWheelLoader(VehicleBase vehicleBase)
		{
			WheelLoaderControl result = null;
			float frontmostZ = float.NegativeInfinity;
			WheelLoaderControl[] wheelLoaders = vehicleBase.GetComponentsInChildren<WheelLoaderControl>(true);
			foreach (WheelLoaderControl wheelLoaderControl in wheelLoaders)
			{
				UnityEngine.Transform boomTransform = wheelLoaderControl.boomJoint.transform;
				UnityEngine.Vector3 boomPosition = vehicleBase.transform.InverseTransformPoint(boomTransform.position);
				if (boomPosition.z > frontmostZ)
				{
					frontmostZ = boomPosition.z;
					result = wheelLoaderControl;
				}
			}
			return result;
		}

		public MachineryBlade(WheelLoaderControl frontLoaderControl, IEngine engine)
			: base(frontLoaderControl, engine)
		{
		}

		public float BoomPosition => LiftPosition;

		public float BucketPosition => TiltPosition;
	}
}
