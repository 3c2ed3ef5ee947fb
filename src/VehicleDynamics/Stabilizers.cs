/*
 * Feeds left and right input to a StabilizersControl on the vehicle base and reports position
 * ratios and joint world positions back. Each input is forced to zero unless the engine works. The
 * last gated inputs are kept so IsMoving can tell whether a stabilizer is still travelling toward
 * a limit.
 */
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class Stabilizers : IStabilizers
	{
		public float LefttInput { get; private set; }

		public float RightInput { get; private set; }

		/// <summary>
		/// Returns null when the vehicle base lacks the control. Otherwise the private constructor
		/// wires the control and engine at once, so no separate setup call is needed.
		/// </summary>
		public static Stabilizers CreateIfVehicleHasStabilizers(Vehicle vehicle)
		{
			StabilizersControl stabilizersControl = vehicle.VehicleBase.GetComponent<StabilizersControl>();
			if (stabilizersControl != null)
			{
				IEngine engine = vehicle.GetInteriorComponent<IEngine>();
				return new Stabilizers(stabilizersControl, engine);
			}
			return null;
		}

		private Stabilizers(StabilizersControl stabilizersControl, IEngine engine)
		{
			this.stabilizersControl = stabilizersControl;
			this.engine = engine;
		}

		public void SetLeftInput(float input)
		{
			LefttInput = ((!engine.IsWorking()) ? 0f : input);
			stabilizersControl.leftInput = LefttInput;
		}

		public void SetRightInput(float input)
		{
			RightInput = ((!engine.IsWorking()) ? 0f : input);
			stabilizersControl.rightInput = RightInput;
		}

		public float LeftPositionRatio => stabilizersControl.leftPosition;

		public float RightPositionRatio => stabilizersControl.rightPosition;

		public UnityEngine.Vector3 LeftPosition => stabilizersControl.leftStabilizer.joint.transform.position;

		public UnityEngine.Vector3 RightPosition => stabilizersControl.rightStabilizer.joint.transform.position;

		/// <summary>
		/// Treats ratios 0 and 1 as travel limits: a side counts as moving while its input pushes
		/// it toward a limit it has not reached. Input 1 at ratio 0.4 moves, input 1 at ratio 1
		/// does not, and input 0 never does. It reads the stored inputs, so it reflects the last
		/// setter call.
		/// </summary>
		public bool IsMoving()
		{
			bool leftMoving = (LefttInput > 0f && LeftPositionRatio < 1f) || (LefttInput < 0f && LeftPositionRatio > 0f);
			bool rightMoving = (RightInput > 0f && RightPositionRatio < 1f) || (RightInput < 0f && RightPositionRatio > 0f);
			return leftMoving || rightMoving;
		}

		private StabilizersControl stabilizersControl;

		private IEngine engine;
	}
}
