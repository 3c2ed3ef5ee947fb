/*
 * Wraps an ExcavatorControl found on the vehicle base and forwards swing, boom, stick, bucket and
 * sideshift inputs to it. Each input is replaced with zero unless the engine reports working and
 * the wrapper is enabled. CreateIfExcavator only checks that the component exists; SetVehicle must
 * then run to fetch the control and engine, since the input setters and position getters read
 * those fields. Positions come straight from the control, and rotations and positions come from
 * its joint transforms.
 */
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class Excavator : IVehicleReliant, IExcavator
	{
		/// <summary>
		/// Returns an unwired instance, so the caller still needs SetVehicle before any input or
		/// position member is used. Returns null when the vehicle base carries no ExcavatorControl.
		/// </summary>
		public static Excavator CreateIfExcavator(Vehicle vehicle)
		{
			if (vehicle.VehicleBase.GetComponent<ExcavatorControl>() != null)
			{
				return new Excavator();
			}
			return null;
		}

		public void SetVehicle(Vehicle vehicle)
		{
			excavatorControl = vehicle.VehicleBase.GetComponent<ExcavatorControl>();
			engine = vehicle.GetInteriorComponent<IEngine>();
		}

		public void SetSwingInput(float input)
		{
			// The setter writes 0 instead of skipping the write. So while the engine is off or the
			// wrapper is disabled, an input held from an earlier call is overwritten with 0 on the
			// next call.
			excavatorControl.swingInput = ((IsOn() && enabled) ? input : 0f);
		}

		public void SetBoomInput(float input)
		{
			excavatorControl.boomInput = ((IsOn() && enabled) ? input : 0f);
		}

		public void SetStickInput(float input)
		{
			excavatorControl.stickInput = ((IsOn() && enabled) ? input : 0f);
		}

		public void SetBucketInput(float input)
		{
			excavatorControl.bucketInput = ((IsOn() && enabled) ? input : 0f);
		}

		public void SetSideshiftInput(float input)
		{
			excavatorControl.sideshiftInput = ((IsOn() && enabled) ? input : 0f);
		}

		private bool IsOn()
		{
			return engine.IsWorking();
		}

		public float BoomPosition => excavatorControl.boomPosition;

		public float StickPosition => excavatorControl.stickPosition;

		public float BucketPosition => excavatorControl.bucketPosition;

		public float SideshiftPosition => excavatorControl.sideshiftPosition;

		public float SwingPosition => excavatorControl.swingPosition;

		public UnityEngine.Quaternion SwingLocalRotation => excavatorControl.swingJoint.transform.localRotation;

		public UnityEngine.Quaternion BoomLocalRotation => excavatorControl.boomJoint.transform.localRotation;

		public UnityEngine.Quaternion StickLocalRotation => excavatorControl.stickJoint.transform.localRotation;

		public UnityEngine.Quaternion BucketLocalRotation => excavatorControl.bucketJoint.transform.localRotation;

		public UnityEngine.Quaternion SideshiftLocalRotation => excavatorControl.sideshiftJoint.transform.localRotation;

		public UnityEngine.Vector3 SideshiftLocalPosition => excavatorControl.sideshiftJoint.transform.localPosition;

		public UnityEngine.Vector3 SideshiftWorldPosition => excavatorControl.sideshiftJoint.transform.position;

		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}

		private ExcavatorControl excavatorControl;

		private IEngine engine;

		/// <summary>
		/// Starts true, so a new wrapper passes input through as soon as the engine works.
		/// </summary>
		private bool enabled = true;
	}
}
