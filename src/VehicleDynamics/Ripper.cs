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
				IEngine interiorComponent = vehicle.GetInteriorComponent<IEngine>();
				return new Ripper(backWheelLoader, interiorComponent);
			}
			return null;
		}

		private static WheelLoaderControl GetBackWheelLoader(VehicleBase vehicleBase)
		{
			WheelLoaderControl result = null;
			float num = float.PositiveInfinity;
			WheelLoaderControl[] componentsInChildren = vehicleBase.GetComponentsInChildren<WheelLoaderControl>(true);
			foreach (WheelLoaderControl wheelLoaderControl in componentsInChildren)
			{
				UnityEngine.Transform transform = wheelLoaderControl.boomJoint.transform;
				UnityEngine.Vector3 vector = vehicleBase.transform.InverseTransformPoint(transform.position);
				if (vector.z < num)
				{
					num = vector.z;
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
