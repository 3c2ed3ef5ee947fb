/*
 * Drives ClutchSystemAGX from the inching pedal every update, so that pressing the pedal
 * disengages the clutch.
 */
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
	public class InchingPedal : BaseVehicleComponent, IInchingPedal
	{
		private ClutchSystemAGX _clutchSystem;

		public float InchingPedalValue
		{
			get;
			set;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			// Inverts the pedal value: a pedal value of 0.25 gives a clutch value of 0.75, and a
			// fully pressed pedal gives 0.
			_clutchSystem.NormalizedClutch = 1f - InchingPedalValue;
		}

		public override void InjectDependencies(IContainer container)
		{
			_clutchSystem = container.GetVehicleComponent<ClutchSystemAGX>();
		}
	}
}
