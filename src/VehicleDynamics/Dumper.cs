using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class Dumper : IDumper
	{
		private DumperControl dumperControl;

		private IEngine engine;

		public static Dumper CreateIfDumper(Vehicle vehicle)
		{
			DumperControl component = vehicle.VehicleBase.GetComponent<DumperControl>();
			if (component != null)
			{
				IEngine interiorComponent = vehicle.GetInteriorComponent<IEngine>();
				return new Dumper(component, interiorComponent);
			}
			return null;
		}

		private Dumper(DumperControl dumperControl, IEngine engine)
		{
			this.engine = engine;
			this.dumperControl = dumperControl;
		}

		public void SetDumpInput(float input)
		{
			dumperControl.input = (engine.IsWorking() ? input : 0f);
		}

		public Quaternion DumpLocalRotation
		{
			get
			{
				return dumperControl.dumpBodyJoint.transform.localRotation;
			}
		}

		public float DumpPosition
		{
			get
			{
				return dumperControl.position;
			}
		}
	}
}
