/*
 * Holds a bulldozer's idle and decelerator inputs. Each one is written to the
 * VPBulldozerController data bus after Utils.Float2ODBII conversion.
 */
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class Bulldozer : IBulldozer, IVehiclePhysicsReliant
	{
		private VPBulldozerController bulldozerController;

		public bool IsContraRotating
		{
			get;
			set;
		}

		public float IdleControlInput
		{
			get;
			private set;
		}

		public float DeceleratorControlInput
		{
			get;
			private set;
		}

		/// <summary>
		/// The `as` cast gives null for any other controller type, so the Set calls below then
		/// throw.
		/// </summary>
		public void SetVehiclePhysics(VehicleBase vehiclebase)
		{
			bulldozerController = vehiclebase as VPBulldozerController;
		}

		/// <summary>
		/// Writes to bus slot (0, 1). SetVehiclePhysics must have run first.
		/// </summary>
		public void SetIdleControlInput(float input)
		{
			IdleControlInput = input;
			bulldozerController.data.Set(0, 1, Utils.Float2ODBII(input));
		}

		/// <summary>
		/// Writes to bus slot (0, 4).
		/// </summary>
		public void SetDeceleratorInput(float input)
		{
			DeceleratorControlInput = input;
			bulldozerController.data.Set(0, 4, Utils.Float2ODBII(input));
		}
	}
}
