/*
 * Drives a WheelLoaderControl on the vehicle base with boom and bucket inputs, gated on the engine
 * working and on two switches. ArmEnabled gates both inputs, and BucketEnabled gates only the
 * bucket. Positions and joint local rotations are read straight from the control.
 */
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class WheelLoader : IWheelLoader
	{
		public static WheelLoader CreateIfWheelLoader(Vehicle vehicle)
		{
			WheelLoaderControl wheelLoaderControl = vehicle.VehicleBase.GetComponent<WheelLoaderControl>();
			if (wheelLoaderControl != null)
			{
				IEngine engine = vehicle.GetInteriorComponent<IEngine>();
				return new WheelLoader(wheelLoaderControl, engine);
			}
			return null;
		}

		private WheelLoader(WheelLoaderControl wheelLoaderControl, IEngine engine)
		{
			this.engine = engine;
			this.wheelLoaderControl = wheelLoaderControl;
		}

		public UnityEngine.Quaternion BoomLocalRotation => wheelLoaderControl.boomJoint.transform.localRotation;

		public UnityEngine.Quaternion BucketLocalRotation => wheelLoaderControl.bucketJoint.transform.localRotation;

		public UnityEngine.Quaternion SteeringLocalRotation => wheelLoaderControl.steeringJoint.transform.localRotation;

		public void SetBoomInput(float input)
		{
			// A disabled arm zeroes the boom here and the bucket in SetBucketInput.
			wheelLoaderControl.boomInput = ((engine.IsWorking() && armEnabled) ? input : 0f);
		}

		public void SetBucketInput(float input)
		{
			// For example, with the engine working, the arm enabled, the bucket disabled and input
			// 0.7, bucketInput gets 0. Nothing is stored here, so a zeroed value stays until the
			// next call.
			wheelLoaderControl.bucketInput = ((engine.IsWorking() && armEnabled && bucketEnabled) ? input : 0f);
		}

		public float BoomPosition => wheelLoaderControl.boomPosition;

		public float BucketPosition => wheelLoaderControl.bucketPosition;

		public bool ArmEnabled
		{
			get
			{
				return armEnabled;
			}
			set
			{
				armEnabled = value;
			}
		}

		public bool BucketEnabled
		{
			get
			{
				return bucketEnabled;
			}
			set
			{
				bucketEnabled = value;
			}
		}

		/// <summary>
		/// Both switches start true, so a new wrapper passes input as soon as the engine works.
		/// </summary>
		private bool armEnabled = true;

		private bool bucketEnabled = true;

		private WheelLoaderControl wheelLoaderControl;

		private IEngine engine;
	}
}
