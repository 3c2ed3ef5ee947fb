/*
 * Base for wrappers that expose a WheelLoaderControl's boom and bucket as lift and tilt, forcing
 * inputs to zero while the engine is not working. Subclasses choose which control to wrap and pass
 * it, with the engine, to the protected constructor.
 */
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public abstract class WheelLoaderWrapperBase : IWheelLoaderWrapperBase
	{
		public float LiftInput { get; private set; }

		public float TiltInput { get; private set; }

		protected WheelLoaderWrapperBase(WheelLoaderControl wheelLoaderControl, IEngine engine)
		{
			this.engine = engine;
			this.wheelLoaderControl = wheelLoaderControl;
		}

		public UnityEngine.Quaternion LiftLocalRotation => wheelLoaderControl.boomJoint.transform.localRotation;

		public UnityEngine.Quaternion TiltLocalRotation => wheelLoaderControl.bucketJoint.transform.localRotation;

		public void SetLiftInput(float input)
		{
			// The gated value is stored and forwarded, so LiftInput reports what the control
			// received rather than what the caller asked for.
			LiftInput = ((!engine.IsWorking()) ? 0f : input);
			wheelLoaderControl.boomInput = LiftInput;
		}

		public void SetTiltInput(float input)
		{
			TiltInput = ((!engine.IsWorking()) ? 0f : input);
			wheelLoaderControl.bucketInput = TiltInput;
		}

		public float LiftPosition => wheelLoaderControl.boomPosition;

		public float TiltPosition => wheelLoaderControl.bucketPosition;

		private WheelLoaderControl wheelLoaderControl;

		private IEngine engine;
	}
}
