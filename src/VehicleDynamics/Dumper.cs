/*
 * Passes dump input to a DumperControl on the vehicle body and exposes the dump body's rotation
 * and position. The input is taken into account only while the engine reports that it is working.
 */
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class Dumper : IDumper
	{
		private DumperControl dumperControl;

		private IEngine engine;

		/// <summary>
		/// Returns null when the VehicleBase has no DumperControl. Otherwise it pairs that control
		/// with the vehicle's IEngine.
		/// </summary>
		public static Dumper CreateIfDumper(Vehicle vehicle)
		{
			DumperControl dumperControl = vehicle.VehicleBase.GetComponent<DumperControl>();
			if (dumperControl != null)
			{
				IEngine engine = vehicle.GetInteriorComponent<IEngine>();
				return new Dumper(dumperControl, engine);
			}
			return null;
		}

		private Dumper(DumperControl dumperControl, IEngine engine)
		{
			this.engine = engine;
			this.dumperControl = dumperControl;
		}

		/// <summary>
		/// While the engine is not working, the input is forced to 0, so the body cannot be raised
		/// or lowered.
		/// </summary>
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
