/*
 * Derives roll and pitch in degrees from the vehicle transform's rotation each physics step. It
 * then applies optional swap and sign flips so the values match the vehicle's axis setup.
 */
using VehicleDynamics.ComponentBasedModel;
using UnityEngine;

namespace VehicleDynamics.AGX
{
	public class InclinometerAGX : BaseVehicleComponent, IInclinometer, IComponent
	{
		public float Rolling { get; private set; }
		public float Pitching { get; private set; }
		public float MaxRolling { get; private set; }
		public float MaxPitching { get; private set; }
		public float Slope { get; }
		public float Grade { get; }

		[SerializeField]
		public bool SwapPitchRoll;
		[SerializeField]
		public bool InvertRoll;
		[SerializeField]
		public bool InvertPitch;

		private IVehicleTransform _vehicleTransform;

		public override void InjectDependencies(IContainer container)
		{
			_vehicleTransform = container.GetVehicleComponent<IVehicleTransform>();
		}

		public override void OnFixedUpdate()
		{
			if (_vehicleTransform == null) { return; }

			Rolling = _vehicleTransform.Rotation.eulerAngles.z;

			// eulerAngles lie in [0, 360), so this maps them to signed degrees with the sign
			// flipped: 350 becomes 10 and 10 becomes -10.
			if (Rolling > 180)
				Rolling = 360 - Rolling;
			else
				Rolling = -Rolling;

			Pitching = _vehicleTransform.Rotation.eulerAngles.x;

			if (Pitching > 180)
				Pitching = 360 - Pitching;
			else
				Pitching = -Pitching;

			// The swap happens before the inversions, so each Invert flag acts on the value after
			// swapping.
			if (SwapPitchRoll)
			{
				var v = Rolling;
				Rolling = Pitching;
				Pitching = v;
			}

			if (InvertRoll)
				Rolling = -Rolling;

			if (InvertPitch)
				Pitching = -Pitching;
		}
	}
}
