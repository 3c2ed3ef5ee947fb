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
				IEngine interiorComponent = vehicle.GetInteriorComponent<IEngine>();
				return new MachineryBlade(frontWheelLoader, interiorComponent);
			}
			return null;
		}

		private static WheelLoaderControl GetFrontWheelLoader(VehicleBase vehicleBase)
		{
			WheelLoaderControl result = null;
			float num = float.NegativeInfinity;
			WheelLoaderControl[] componentsInChildren = vehicleBase.GetComponentsInChildren<WheelLoaderControl>(true);
			foreach (WheelLoaderControl wheelLoaderControl in componentsInChildren)
			{
				UnityEngine.Transform transform = wheelLoaderControl.boomJoint.transform;
				UnityEngine.Vector3 vector = vehicleBase.transform.InverseTransformPoint(transform.position);
				if (vector.z > num)
				{
					num = vector.z;
					result = wheelLoaderControl;
				}
			}
			return result;
		}

		public MachineryBlade(WheelLoaderControl backLoaderControl, IEngine engine)
			: base(backLoaderControl, engine)
		{
		}

		public float BoomPosition => LiftPosition;

		public float BucketPosition => TiltPosition;
	}
}
