/*
 * Counterpart of MachineryBlade for the rear. It picks the wheel-loader rig whose boom joint lies
 * furthest back and wraps it in WheelLoaderWrapperBase for engine-gated lift and tilt. The
 * constructor is private, so CreateIfRipper is the only way to build one, and it returns null when
 * no rig exists.
 */
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class Ripper : WheelLoaderWrapperBase, IRipper, IWheelLoaderWrapperBase
	{
		public static Ripper CreateIfRipper(Vehicle vehicle)
		{
			WheelLoaderControl backWheelLoader = GetBackWheelLoader(vehicle.VehicleBase);
			if (backWheelLoader != null)
			{
				IEngine engine = vehicle.GetInteriorComponent<IEngine>();
				return new Ripper(backWheelLoader, engine);
			}
			return null;
		}

		/// <summary>
		/// Keeps the smallest local z of the boom joints, starting from positive infinity, with the
		/// first one found kept on ties. On a vehicle with a single rig, that rig is both frontmost
		/// and rearmost, so MachineryBlade and Ripper wrap the same control.
		/// </summary>
		private static WheelLoaderControl GetBackWheelLoader(VehicleBase vehicleBase)
		{
			WheelLoaderControl result = null;
			float rearmostZ = float.PositiveInfinity;
			WheelLoaderControl[] wheelLoaders = vehicleBase.GetComponentsInChildren<WheelLoaderControl>(true);
			foreach (WheelLoaderControl wheelLoaderControl in wheelLoaders)
			{
				UnityEngine.Transform boomTransform = wheelLoaderControl.boomJoint.transform;
				UnityEngine.Vector3 boomPosition = vehicleBase.transform.InverseTransformPoint(boomTransform.position);
				if (boomPosition.z < rearmostZ)
				{
					rearmostZ = boomPosition.z;
					result = wheelLoaderControl;
				}
			}
			return result;
		}

		private Ripper(WheelLoaderControl wheelLoaderControl, IEngine engine)
			: base(wheelLoaderControl, engine)
		{
		}
	}
}
