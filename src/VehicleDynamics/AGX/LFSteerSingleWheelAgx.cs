/*
 * Steers a single wheel by moving the lock controller on the direction constraint to WheelAngle,
 * converted from degrees to radians. This happens on every update while Effectiveness is exactly
 * 1.
 */
using System.Text;
using agx;
using agxVehicle;
using VehicleDynamics.ComponentBasedModel;
using Constraint = AGXUnity.Constraint;
using LockController = AGXUnity.LockController;


namespace VehicleDynamics.AGX
{
	public class LFSteerSingleWheelAgx : BaseVehicleComponent, ILFSteer
	{
		public Constraint constraintDirection;

		public float MaxTurnDegrees = 90f;
		public float turnFactor = 1f;

		private StringBuilder _sb = new StringBuilder();

		private Constraint consAngleLeftWheel;
		private LockController wheelLockController;

		private float _appliedSteer;

		public float NormalizedSteer { get; set; }
		public float Effectiveness { get; set; }
		public float WheelAngle { get; set; }
		public LateralForkliftWheelMode WheelMode { get; set; }
		public float DeltaAngle { get; set; }


		/// <summary>
		/// Effectiveness starts at 1, so OnUpdate applies the wheel angle from the first update.
		/// </summary>
		public override void Init()
		{
			wheelLockController = constraintDirection.GetComponent<LockController>();
			wheelLockController.GetInitialized<LockController>();

			Effectiveness = 1;
		}

		public override void OnUpdate()
		{
			// Any other effectiveness value leaves the last lock position and the applied steer
			// unchanged.
			if (Effectiveness == 1)
			{
				_appliedSteer = NormalizedSteer;
				wheelLockController.Position = (float)agxSWIG.degreesToRadians(WheelAngle);
			}
		}

		/// <summary>
		/// Reports the inputs next to the lock controller's position in radians.
		/// </summary>
		public override string ToString()
		{
			_sb.Clear();
			_sb.Append("-- Steer Info ---\n");
			_sb.Append($"Normalized Steer: {NormalizedSteer:F3}\n");
			_sb.Append($"Effectiveness Steer: {Effectiveness:F3}\n");
			_sb.Append($"Applied Steer: {_appliedSteer:F3}\n");
			_sb.Append("Wheel  -> Mode [" + WheelMode + "]\n");
			_sb.Append($"Wheel  -> Angle [{WheelAngle:F3}]\n");			
			_sb.Append($"Wheel  -> Position [{wheelLockController.Position:F3}]\n");

			return _sb.ToString();
		}
	}
}
